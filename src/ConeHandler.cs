using UnityEngine;

[System.Serializable]
public class ConeHandler : MonoBehaviour {
    // Position for Left Cones
    private Vector3 coneLPos = new Vector3(0.0f, 0.0f, 0.0f);

    // Position for Right Cones
    private Vector3 coneRPos = new Vector3(0.0f, 0.0f, 0.0f);

    // Track the current Max Player boundary for the Game Cone
    private float curMaxBoundriesX = 0.0f;

    // Track the current Min Player boundary for the Game Cone
    private float curMinBoundriesX = 0.0f;
    
    // Track check for player being in bound of cones
    private bool checkConeBoundries = false;
    
    private int coneCount = 0;

    private GameConeType curConeType;
    /// <summary>
    /// Reference to our player.
    /// </summary>
    public playerScript playerObject;

    /// <summary>
    /// Extra distance allowed beyond the cones.
    /// </summary>
    public float boundsBuffer;

    public virtual void Restart() {
        checkConeBoundries = false;
        coneCount = 0;
    }

    public virtual void ActivateCones() {
        checkConeBoundries = true;
        coneCount = 0;
    }

    public virtual void DeactivateCones() {
        checkConeBoundries = false;
        coneCount = 0;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    public virtual void Update() {
        if(!checkConeBoundries || !playerObject.isAlive)
            return;

        if(coneCount <= 2)
            return;
    }

    /// <summary>
    /// Checks and manages whether to keep the current cones as the boundary or fetch a new one.
    /// </summary>
    /// <param name="curConePosition">Current cones position.</param>
    /// <param name="curConeOrientation">Which side the cone is on.</param>
    /// <param name="coneType">The type of the game cone.</param>
    public virtual void CheckAndSortConePositions(Vector3 curConePosition, ConeOrientation curConeOrientation, GameConeType coneType) {
        
        if(coneCount < 3) coneCount++;
        
        curConeType = coneType;
        switch (curConeOrientation) {
            case ConeOrientation.Left:
                coneLPos = curConePosition;
                break;
            case ConeOrientation.Right:
                coneRPos = curConePosition;
                break;
            default:
                break;
        }
        // Track the max vector for left cone
        curMaxBoundriesX = coneLPos.x + boundsBuffer;

        // Track the min vector for right cone
        curMinBoundriesX = coneRPos.x - boundsBuffer;
    }
}

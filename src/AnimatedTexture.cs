/*
 * Plays a sprite-sheet animation by moving the material's texture offset and scale over a grid of
 * cells at a fixed frame rate. It restarts from the first cell each time the object is enabled,
 * and can deactivate the object after one pass.
 */
using System;
using UnityEngine;


[Serializable]
public class AnimatedTexture : MonoBehaviour
{
    public int colCount;

    public int rowCount;

    public int rowNumber;

    public int colNumber;

    public int totalCells;

    public int fps;

    public float startTime;

    public bool deactivateAtEnd;

    private Renderer _renderer;

    private Vector2 cellSize;

    public AnimatedTexture()
    {
        this.colCount = 4;
        this.rowCount = 4;
        this.totalCells = 16;
        this.fps = 10;
    }

    public virtual void Awake() => this._renderer = this.renderer;

    public virtual void OnEnable()
    {
        this.startTime = Time.timeSinceLevelLoad;
        // Each cell is a fraction of the texture; the 4x4 default gives 0.25 x 0.25.
        this.cellSize = new Vector2(1f / this.colCount, 1f / this.rowCount);
    }

    public virtual void Update()
    {
        // Example: fps 10 and 1.25 s elapsed give frame 12; with 4 columns that is column 0, row
        // 3, so the offset is (0, 1 - 0.25 - 0.75) = (0, 0).
        int frame = (int) ((Time.timeSinceLevelLoad - this.startTime) * this.fps);
        if (this.deactivateAtEnd && frame >= this.totalCells)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            frame %= this.totalCells;
            int column = frame % this.colCount;
            int row = frame / this.colCount;
            // UV origin is bottom-left, so rows are counted down from the top; colNumber and
            // rowNumber move the starting cell.
            Vector2 mainTextureOffset = new Vector2((column + this.colNumber) * this.cellSize.x, 1f - this.cellSize.y - (row + this.rowNumber) * this.cellSize.y);
            this._renderer.material.mainTextureOffset = mainTextureOffset;
            this._renderer.material.mainTextureScale = this.cellSize;
        }
    }

    public virtual void Main()
    {
    }
}

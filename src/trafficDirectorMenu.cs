/*
 * Keeps background traffic moving past the main menu. Start fills a pool of four inactive copies
 * of each car prefab and builds cumulative weights from carChances. Each Update, once the spawn
 * time is reached, it picks a random lane and a weighted car type, reuses an inactive copy from
 * the pool, and schedules the next spawn 10 to 30 seconds later by default.
 */
using UnityEngine;

[System.Serializable]
public class MenuCarPool
{
	public moveCar[] cars;
}

[System.Serializable]
public class trafficDirectorMenu : MonoBehaviour
{
    public moveCar[] cars;
    public float[] carChances;
    public float carSpawnZ;

    float[] carChanceSums;
    float totalSum = 0;
    float nextSpawnTime;

    public Vector3 lanePositions = new Vector3(-3, 0, 3);
    public Vector3 laneSpeeds = new Vector3(6, 8, 10);
    public Vector2 carFrequencyRange = new Vector2(10, 30);
    public int[] lockoutLanes = new int[3];
	
	MenuCarPool[] pool;

    AudioSource camAudio;
	
	/// <summary>
	/// Merges the bounds of every Renderer on the object and its children. It starts from the first
	/// bounds found and widens from there, and returns an empty Bounds at the origin if there are
	/// no renderers.
	/// </summary>
	public virtual Bounds GetRenderBounds(GameObject obj)
	{
	    Bounds bounds = new Bounds();
        var first = false;
        var nChildren = 0;
        var renderers = obj.GetComponentsInChildren(typeof(Renderer));
		if (obj.renderer)
		{
			bounds = obj.renderer.bounds;
            ++nChildren;
		}

		foreach (Renderer renderer_ in renderers)
		{
            if (nChildren == 0)
                bounds = renderer_.bounds;
            else
            {
                bounds.Encapsulate(renderer_.bounds.min);
                bounds.Encapsulate(renderer_.bounds.max);
            }
            ++nChildren;
		}
		return bounds;
	}
    public virtual void Update()
    {
        if (Time.timeSinceLevelLoad >= nextSpawnTime)
        {
            // The integer overload excludes its maximum, so the lane index is 0, 1 or 2 and
            // indexes the x, y or z part of the lane vectors.
            int laneIndex = Random.Range(0, 3);

            float x = lanePositions[laneIndex];
            float speed = laneSpeeds[laneIndex];

            Vector3 spawnLocation = new Vector3(x, 0, carSpawnZ);

            moveCar curCarObject = null;
            // With carChances {2, 3, 5} the sums are {2, 5, 10}: a roll of 4 passes 2 and picks
            // pool[1], and a roll of 7 picks pool[2].
            float diceRoll = Random.Range(0, totalSum);

			int count = 0;
			
            foreach (float w in carChanceSums)
            {
				
                if (diceRoll <= w)
                {
					foreach (moveCar car in pool[count].cars)
					{
						if (!car.gameObject.activeSelf)
						{
							curCarObject = car;
							break;
						}
					}
                    
                    // If every copy of the chosen type is active, the loop moves on to a later
                    // type whose sum also covers the roll. If no copy is free, nothing spawns and
                    // nextSpawnTime stays the same, so the next frame tries again.
                    if (curCarObject != null)
                    {
                        break;
                    }
                }
				
				count++;
            }
			
            if (curCarObject != null)
            {
                curCarObject.transform.position = new Vector3(x, 0, carSpawnZ);
                curCarObject.Restart();
                nextSpawnTime = Time.timeSinceLevelLoad + Random.Range(carFrequencyRange.x, carFrequencyRange.y);
                // Matches the car's engine volume to the camera's audio, which the menu music
                // fades change.
                curCarObject.audio.volume = camAudio.volume;
            }
        }
    }
    /// <summary>
    /// Turns the weights into running totals in carChanceSums and their grand total in totalSum.
    /// Call it again after changing carChances.
    /// </summary>
    public virtual void UpdateProbabilities()
    {
        int count = 0;
        totalSum = 0;
        float[] tempSums = new float[carChances.Length];

        foreach (float chance in carChances)
        {
            totalSum += chance;
            tempSums[count] = totalSum;
            count++;
        }

        carChanceSums = tempSums;
        
    }
    public virtual void Start()
    {
		pool = new MenuCarPool[cars.Length];
		
		for (var i = 0; i < cars.Length; i++)
		{
			pool[i] = new MenuCarPool();
			pool[i].cars = new moveCar[4];
			for (var j = 0; j < 4; j++)
			{
				// The copies are turned 180 degrees around Y and deactivated until Update places
				// one in a lane.
				pool[i].cars[j] = (moveCar)Instantiate(cars[i], Vector3.zero, Quaternion.Euler(0, 180, 0));
				pool[i].cars[j].gameObject.SetActive(false);
			}
		}
		
        camAudio = Camera.main.audio;

        UpdateProbabilities();
    }
}

/*
 * Spawns one randomly chosen barrier prefab as a child at this object's position, turns it to a
 * random quarter turn about the Y axis, then destroys the placeholder tile.
 */
using UnityEngine;

public class BarrierTile : MonoBehaviour
{
    [SerializeField] GameObject[] barrierTiles;
    [SerializeField] GameObject defautlBararierTile;

    void Start()
    {
        GameObject barrier;

        barrier = Instantiate(barrierTiles[Random.Range(0, barrierTiles.Length)], this.transform.position, this.transform.rotation, this.transform);

        // Integer Random.Range excludes the upper bound, so this yields 0 to 3, and each case sets
        // an absolute world rotation that replaces the one passed to Instantiate.
        switch (Random.Range(0, 4))
        {
            case 0: barrier.transform.rotation = Quaternion.Euler(0, 0, 0);
                break;
            case 1: barrier.transform.rotation = Quaternion.Euler(0, 90, 0);
                break;
            case 2: barrier.transform.rotation = Quaternion.Euler(0, 180, 0);
                break;
            case 3: barrier.transform.rotation = Quaternion.Euler(0, 270, 0);
                break;
            default: barrier.transform.rotation = Quaternion.Euler(0, 0, 0);
                break;
        }

        Destroy(defautlBararierTile);
    }

    void Update()
    {
        
    }
}

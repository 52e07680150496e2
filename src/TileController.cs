/*
 * Holds one ground tile's state as it moves between broken and converted. While unconverted and
 * selected, it shows player-driven progress on a slider. Once converted, it swaps in nature
 * objects, adds 2.5 to the GameManager's terraformProgress and tries to merge each of four corner
 * regions. A converted tile that is not locked drains its progress at conversionBackSpeed and
 * reverts, taking the 2.5 back; being locked by a merge stops that.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class TileController : MonoBehaviour
{

    [Header("Bools")]
    public bool isSelected;
    /// <summary>
    /// Locked tiles belong to a merged block and never drain back to broken.
    /// </summary>
    public bool isLocked;

    public bool isConverted;

    [Header("Conversion Process")]
    public float conversionValue;
    [SerializeField] Slider conversionSlider;
    [SerializeField] float conversionBackSpeed;
    [SerializeField] ParticleSystem particleSystem;
    [SerializeField] GameObject mergeParticles;

    [Header("Switchin Prefabs - Tiles")]
    public GameObject[] currentTileObject;
    [SerializeField] GameObject lockedBigTile;
    [SerializeField] LayerMask tileLayer;
    [SerializeField] GameObject natureTile;
    [SerializeField] GameObject [] natureForests;
    [SerializeField] GameObject [] brokenTiles;

    [Header("Checking Corners")]
    [SerializeField] Vector3 boxScale;
    [SerializeField] Vector3 box1Offset;
    [SerializeField] Vector3 box2Offset;
    [SerializeField] Vector3 box3Offset;
    [SerializeField] Vector3 box4Offset;



    void Start()
    {
        SpawnBrokenTile();
    }

    /// <summary>
    /// Any objects already in the array, including ones assigned in the editor, are destroyed
    /// before the single replacement is spawned.
    /// </summary>
    void SpawnBrokenTile()
    {

        //Delete current object
        foreach (GameObject i in currentTileObject)
        {
            Destroy(i);
        }

        currentTileObject = new GameObject[1];

        //Instantiate a broken tile
        currentTileObject[0] = Instantiate(brokenTiles[Random.Range(0,brokenTiles.Length)], this.transform.position, this.transform.rotation, this.transform);

    }

    void SpawnNatureTile()
    {

        //Delete current object
        foreach (GameObject i in currentTileObject)
        {
            Destroy(i);
        }

        currentTileObject = new GameObject[2];

        //Instantiate a nature tile
        currentTileObject[0] = Instantiate(natureForests[Random.Range(0, natureForests.Length)], this.transform.position, this.transform.rotation, this.transform);
        currentTileObject[1] = Instantiate(natureTile, this.transform.position, this.transform.rotation, this.transform);
    }

    private void Update()
    {
        if (!isConverted)
        {
            // Deselecting the tile, or progress still at zero, hides the slider and wipes partial
            // progress.
            if (!isSelected || conversionValue == 0)
            {
                conversionValue = 0;
                conversionSlider.gameObject.SetActive(false);
            }

            if(isSelected && conversionValue != 0)
            {
                conversionSlider.gameObject.SetActive(true);
                conversionSlider.value = conversionValue;
            }
        }
        else
        {
            conversionSlider.gameObject.SetActive(false);
        }

        //Converting back?
        if (isConverted && !isLocked)
        {
            conversionSlider.gameObject.SetActive(true);

            // Counts down from the value reached at conversion, which is at least 1; with
            // conversionBackSpeed 0.1, a tile converted at 1 reverts after ten seconds.
            conversionValue -= Time.deltaTime * conversionBackSpeed;
            conversionSlider.value = conversionValue;

            if (conversionValue <= 0)
            {
                ConvertBack();
            }
        }
    }

    public void Convert()
    {
        SpawnNatureTile();
        particleSystem.Play();
        FindObjectOfType<GameManager>().terraformProgress += 2.5f;
        isConverted = true;

        // This tile is already converted when the corners are checked, so it counts toward each
        // region's four.
        CheckCorner(box1Offset);
        CheckCorner(box2Offset);
        CheckCorner(box3Offset);
        CheckCorner(box4Offset);
    }

    void CheckCorner(Vector3 boxOffset)
    {
       

        int neighboursConverted = 0;

        // OverlapBox takes half extents, so the checked box is twice boxScale on each axis and
        // axis-aligned.
        Collider[] hitColliders = Physics.OverlapBox(boxOffset + this.transform.position, boxScale, Quaternion.Euler(Vector3.zero), tileLayer);

        foreach (Collider i in hitColliders)
        {
            if(i.GetComponent<TileController>().isConverted && !i.GetComponent<TileController>().isLocked)
            {
                neighboursConverted++;
            }
        }

        // A merge needs exactly four converted, unlocked tiles in the box and this tile not yet
        // locked, so once one corner merges, the remaining corner checks do nothing.
        if (neighboursConverted == 4 && !isLocked)
        {
            foreach (Collider i in hitColliders)
            {
                // Locking each tile in the block stops it from draining back, and its ground
                // object is removed so the big tile takes its place.
                i.GetComponent<TileController>().isLocked = true;
                Destroy(i.GetComponent<TileController>().currentTileObject[1]);
            }

            Destroy(currentTileObject[1]);

            Instantiate(mergeParticles, boxOffset + this.transform.position, this.transform.rotation);

            Instantiate(lockedBigTile, boxOffset + this.transform.position, this.transform.rotation);

            isLocked = true;
        }
    }

    /// <summary>
    /// conversionValue is at or below 0 here, so the unconverted branch of Update resets it to 0 on
    /// the next frame.
    /// </summary>
    void ConvertBack()
    {
        SpawnBrokenTile();
        particleSystem.Play();
        FindObjectOfType<GameManager>().terraformProgress -= 2.5f;
        isConverted = false;
    }

    //Debug

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        if (isSelected)
        {
            Gizmos.DrawSphere(new Vector3(this.transform.position.x, this.transform.position.y + 1.25f, this.transform.position.z), 0.2f);
        }

        Gizmos.DrawWireCube(box1Offset + this.transform.position, boxScale);
        Gizmos.DrawWireCube(box2Offset + this.transform.position, boxScale);
        Gizmos.DrawWireCube(box3Offset + this.transform.position, boxScale);
        Gizmos.DrawWireCube(box4Offset + this.transform.position, boxScale);
    }

}

/*
 * Drives the player from the generated Controls input. Each frame it moves and turns the body,
 * claims nearby collectables as batteries up to a cap, and picks the nearest unconverted tile.
 * Holding the place input spends one battery to convert the selected tile once its progress
 * reaches 1, and releasing resets unfinished progress. Battery counts are pushed to the
 * UIController on the UI-tagged object.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerScript : MonoBehaviour
{
    #region Movement

    [Header("Movement")]
    [SerializeField] float playerSpeed;
    [SerializeField] float rotationSpeed;

    /// <summary>
    /// Created in Awake so it already exists when OnEnable enables it and when Start subscribes.
    /// </summary>
    Controls playerInput;
    Vector2 movementValues;
    Rigidbody rb;

    #endregion

    #region Collecting stuff

    [Header("Collecting Stuff")]
    [SerializeField] float collectRange;
    [SerializeField] LayerMask collectableLayer;
    [SerializeField] int maxBatteries;
    int currentBatteries;

    #endregion

    #region Tile interaction

    [Header("Tile Interaction")]
    [SerializeField] float tileSelectRange;
    TileController currentlySelectedTile;
    TileController lastSelectedTile;
    [SerializeField] LayerMask tileLayer;
    [SerializeField] float conversionSpeed;

    #endregion

    private void Awake()
    {
        playerInput = new Controls();
        rb = GetComponent<Rigidbody>();
    }

    void Start()
    {
        // Canceled reports a zero vector, so letting go stops the player instead of keeping the
        // last direction.
        playerInput.Player.Move.started += ctx => Move(ctx.ReadValue<Vector2>());
        playerInput.Player.Move.performed += ctx => Move(ctx.ReadValue<Vector2>());
        playerInput.Player.Move.canceled += ctx => Move(ctx.ReadValue<Vector2>());
    }

    void Move(Vector2 move)
    {
        movementValues = move;
    }

    private void Update()
    {
        Movement();
        Collecting();
        TileInteraction();
    }

    void Movement()
    {
        Vector3 targetVelocity = new Vector3(movementValues.x * playerSpeed, 0, movementValues.y * playerSpeed);
        // Velocity is replaced outright each frame, so vertical speed from gravity is zeroed as
        // well.
        rb.velocity = targetVelocity;

        Vector3 lookingVector = new Vector3(movementValues.x, 0, movementValues.y);
        lookingVector.Normalize();

        // Skipped when there is no input, so the player keeps facing its last direction.
        if(lookingVector != Vector3.zero)
        {
            Quaternion lookRotation = Quaternion.LookRotation(lookingVector, Vector3.up);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRotation, rotationSpeed * Time.deltaTime);
        }
    }

    void Collecting()
    {
        Collider[] collectables = Physics.OverlapSphere(this.transform.position, collectRange, collectableLayer);

        // The battery cap is checked for each battery, so one over the cap stays uncollected.
        if(collectables != null)
        {
            foreach (Collider i in collectables)
            {
                // Assumes every collider on collectableLayer carries a Collectable; isCollected
                // keeps a pickup from being counted again on later frames while it flies in.
                if(!i.GetComponent<Collectable>().isCollected && currentBatteries < maxBatteries)
                {
                    i.GetComponent<Collectable>().isCollected = true;
                    currentBatteries++;
                    GameObject.FindGameObjectWithTag("UI").GetComponent<UIController>().BatteryCount(currentBatteries);
                }
                
            }
        }
    }

    void TileInteraction()
    {
        float placeNew = playerInput.Player.PlaceNewTile.ReadValue<float>();

        // Progress only builds while the input reads exactly 1 and a battery is held; with
        // conversionSpeed 0.5, a tile converts after two seconds of holding.
        if (placeNew == 1 && currentlySelectedTile != null && currentBatteries > 0)
        {
            currentlySelectedTile.conversionValue += conversionSpeed*Time.deltaTime;
            

            // isConverted stops a second battery from being spent on a tile that is already
            // converted.
            if(currentlySelectedTile.conversionValue >= 1 && !currentlySelectedTile.isConverted)
            {
                currentlySelectedTile.Convert();
                currentBatteries--;
                GameObject.FindGameObjectWithTag("UI").GetComponent<UIController>().BatteryCount(currentBatteries);
            }
        }

        // Releasing early discards unfinished progress on the tile.
        if(placeNew == 0 && currentlySelectedTile != null && !currentlySelectedTile.isConverted)
        {
            currentlySelectedTile.conversionValue = 0;
        }


        //Selecting new tile! 

        float maxDistance = 10;

        // Keeps the closest unconverted tile within both tileSelectRange and 10 units; if none
        // qualifies, the previous selection stays.
        var hitColliders = Physics.OverlapSphere(this.transform.position, tileSelectRange, tileLayer);

        foreach(Collider tile in hitColliders)
        {
            if(Vector3.Distance(tile.transform.position, transform.position) < maxDistance && !tile.GetComponent<TileController>().isConverted)
            {
                maxDistance = Vector3.Distance(tile.transform.position, transform.position);
                currentlySelectedTile = tile.GetComponent<TileController>();
            }
        }

        

        // Selection flags change only when the target changes; TileController zeroes a tile's
        // progress once its flag is cleared.
        if(lastSelectedTile != currentlySelectedTile)
        {
            if(lastSelectedTile != null)
            {
                lastSelectedTile.isSelected = false;
            }
            
            currentlySelectedTile.isSelected = true;
            lastSelectedTile = currentlySelectedTile;
        }

    }

    //Debug
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(this.transform.position, collectRange);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(this.transform.position, tileSelectRange);
    }

    private void OnEnable()
    {
        playerInput.Enable();
    }

    private void OnDisable()
    {
        playerInput.Disable();
    }
}

/*
 * Once another script sets isCollected, the object flies toward the Player-tagged object at
 * flyingSpeed and destroys itself when closer than collectDistanceTreshold.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    /// <summary>
    /// PlayerScript sets this when it claims the pickup; until then the object stays still.
    /// </summary>
    public bool isCollected;

    [SerializeField] float flyingSpeed;
    GameObject player;

    [SerializeField] float collectDistanceTreshold;

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
    }

    private void Update()
    {
        if (isCollected)
        {
            this.transform.position = Vector3.MoveTowards(this.transform.position, player.GetComponent<Transform>().position, flyingSpeed * Time.deltaTime);

            if(Vector3.Distance(this.transform.position, player.GetComponent<Transform>().position) < collectDistanceTreshold)
            {
                Destroy(this.gameObject);
            }
        }
    }
}

/*
 * Starts the GameManager's radiation timer by setting gameStarted when called.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
    public void TutorialEnd()
    {
        FindObjectOfType<GameManager>().gameStarted = true;
    }
}

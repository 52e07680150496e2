/*
 * Billboards the object each frame so its forward and up match the main camera's.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    public void Update()
    {
        Camera camera = Camera.main;
        transform.LookAt(transform.position + camera.transform.rotation * Vector3.forward, camera.transform.rotation * Vector3.up);
    }
}

/*
 * Each physics step, eases the camera toward the target plus a fixed offset, closing drag times
 * delta-time of the remaining gap.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    [SerializeField] Transform target;
    [SerializeField] Vector3 offset;
    [SerializeField] float drag;



    void FixedUpdate()
    {
        this.transform.position = Vector3.Lerp(this.transform.position, target.position + offset, drag * Time.deltaTime);
    }
}

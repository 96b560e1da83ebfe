/*
 * Chase camera for a player's boat. In LateUpdate it eases toward a point CAMERA_OFFSET_Z (13.5)
 * units behind the boat, at the camera's current height, then turns toward the boat. It does
 * nothing until Target and its BoatController are set.
 */
using UnityEngine;

public class SmoothCamera : MonoBehaviour
{
    /* Public */
    public PlayerController Target { get; set; }
    
    [Range(0f, 1f)]
    public float SmoothTime = .3f;



    /* Private */
    private Vector3 velocity = Vector3.zero;


    /* Methods */
    private void LateUpdate() {
        if (Target && Target.BoatController) {
            // Position
            Vector3 targetPosition = Target.BoatController.transform.position - Target.BoatController.transform.forward * Constants.CAMERA_OFFSET_Z;
            targetPosition.y = transform.position.y;

            // velocity carries SmoothDamp's state between frames. With a SmoothTime of 0.3, the
            // camera lags about that many seconds behind.
            transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, SmoothTime);

            // Rotation
            Quaternion targetRotation = Quaternion.LookRotation(Target.BoatController.transform.position - transform.position);

            // Interpolate the current rotation with the target rotation
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 6.0f);
        }
    }
}

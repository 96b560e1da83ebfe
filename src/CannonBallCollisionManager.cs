using UnityEngine;

/// <summary>
/// Forwards water contact to the ball so splash effects play and its trails stop.
/// </summary>
public class CannonBallCollisionManager : MonoBehaviour
{
    public CannonBall Cannonball { get; set; }

    // Start is called before the first frame update
    void Start()
    {
        Cannonball = GetComponent<CannonBall>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("WaterCollider"))
        {
            Cannonball.TriggerSplashEffect();
        }
    }
}

/*
 * A pickup: when a collider tagged Player enters its trigger, it spawns pickupEffect at its own
 * pose and destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PowerUp : MonoBehaviour
{
    public GameObject pickupEffect;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player")) {
            Pickup(); 
        }
    }

    void Pickup() {
        // Spawn a cool effect
        Instantiate(pickupEffect, transform.position, transform.rotation); 

        // Destroy the object
        Destroy(gameObject);
    }


}

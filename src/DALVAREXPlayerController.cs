/*
 * Rolls a Rigidbody by applying torque from the Horizontal and Vertical input axes, scaled by
 * Speed and by the frame time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DALVAREXPlayerController : MonoBehaviour
{

    public float Speed;
    // Update is called once per frame
    void Update()
    {
        float moveHorizontal = Input.GetAxis("Horizontal");
        float moveVertical = Input.GetAxis("Vertical");

        Vector3 movement = new Vector3(moveHorizontal, 0.0f, moveVertical);
        GetComponent<Rigidbody>().AddTorque(movement * Speed * Time.deltaTime);


    }
}

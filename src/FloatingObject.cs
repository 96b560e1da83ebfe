using UnityEngine;

public class FloatingObject : MonoBehaviour {
    public float FloatingAmplitude = .3f; //the height it will randomly travel (+/-)
    public float FloatingSpeed = .1f; //the speed of the floating effect
    private Vector3 startPosition; //to hold the starting position of the object
    private float randomOffset; //random number used to give indiviudal objects a different interval

    void Start () {
        startPosition = transform.position; //storing the object's starting position
        // A random phase in [0, 2π) stops objects placed together from bobbing in lockstep.
        randomOffset = Random.Range(0f, 2f*Mathf.PI); //random value to make different objects have a different "phase" of floating
    }

    /// <summary>
    /// Only Y is rewritten, so X and Z movement from other scripts survives; Y always returns to
    /// start ± amplitude.
    /// </summary>
    void Update () {
        //updating the position by incrementing the Y using Sine for a smooth effect off of the randomoffset. Adjust amplitude and speed accordingly.
        float newY = startPosition.y + Mathf.Sin(Time.time * FloatingSpeed + randomOffset)*FloatingAmplitude;

        //creating a new Vector3 variable to hold the updated position variable and adjusting the height Y to the new value ONLY.
        Vector3 newPos = new Vector3(transform.position.x, newY, transform.position.z);
        //applying the new position to the object
        transform.position = newPos;
    }
}

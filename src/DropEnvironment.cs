/*
 * Makes a scenery object fall away once the shrinking map edge passes it. Starting after one
 * second, checkDistance runs every second. It compares the squared distance to the Water object's
 * centre with the squared MapState radius.
 */
using UnityEngine;

public class DropEnvironment : MonoBehaviour
{
    GameObject map;
    MapState mapState;

    private void Start() {

        map = GameObject.FindGameObjectWithTag("Water");
        mapState = map.GetComponent<MapState>();

        InvokeRepeating("checkDistance",1f, 1f);
    }

    private void checkDistance() {

        Vector3 mapPos = map.transform.position;
        Vector3 distance = transform.position - mapPos;

        // The Rigidbody check makes this fire only once. For example, radius 150 compares
        // sqrMagnitude against 22500. Colliders are removed so gravity pulls the new body down
        // unobstructed, and the object is destroyed five seconds later.
        if (!GetComponent<Rigidbody>() && distance.sqrMagnitude >= mapState.state.Radius * mapState.state.Radius) {
            gameObject.AddComponent<Rigidbody>();
            Collider[] cols = GetComponents<Collider>();

            foreach (Collider col in cols) {
                Destroy(col);
            }

            Destroy(gameObject, 5f);
        }
    }
}

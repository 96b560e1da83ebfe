/*
 * Once, 0.01 seconds after Start, deactivates and reactivates its own GameObject so its components
 * go through disable and enable again, then destroys this component.
 */
using UnityEngine;
using System.Collections;

namespace Michsky.UI.Zone
{
    public class LayoutGroupPositionFix : MonoBehaviour
    {
        void Start()
        {
            StartCoroutine(ExecuteAfterTime(0.01f));
        }

        IEnumerator ExecuteAfterTime(float time)
        {
            yield return new WaitForSeconds(time);

            gameObject.SetActive(false);
            gameObject.SetActive(true);

            StopCoroutine("ExecuteAfterTime");
            Destroy(this);
        }
    }
}

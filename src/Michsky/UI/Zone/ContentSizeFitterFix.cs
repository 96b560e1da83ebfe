/*
 * Once, 0.01 seconds after Start, switches the ContentSizeFitter on this same GameObject off and
 * straight back on, then destroys this component so the toggle is never repeated.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Michsky.UI.Zone
{
    public class ContentSizeFitterFix : MonoBehaviour
    {
        ContentSizeFitter ctf;

        void Start()
        {
            ctf = this.gameObject.GetComponent<ContentSizeFitter>();
            StartCoroutine(ExecuteAfterTime(0.01f));
        }

        IEnumerator ExecuteAfterTime(float time)
        {
            yield return new WaitForSeconds(time);

            ctf.enabled = false;
            ctf.enabled = true;

            StopCoroutine("ExecuteAfterTime");
            Destroy(this);
        }
    }
}

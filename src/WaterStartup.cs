using UnityEngine;

/// <summary>
/// ExecuteInEditMode keeps the shader's mesh scale in step with the transform while editing the
/// scene, not only in play mode.
/// </summary>
[ExecuteInEditMode]
public class WaterStartup : MonoBehaviour
{
    Vector3 scale;
    MeshRenderer mr;

    // Start is called before the first frame update
    void Start()
    {
        mr = GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        scale = transform.lossyScale;
        // The shared material is written, so every renderer using this material gets the scale of
        // whichever object updated last.
        mr.sharedMaterial.SetFloat("_meshScaleX", scale.x);
        mr.sharedMaterial.SetFloat("_meshScaleZ", scale.z);
    }
}

/*
 * Mirrors this object vertically by setting its y scale to -1 while the camera is underwater, and
 * sets it back to 1 when the camera leaves. The underwater state is polled each frame from the
 * CameraWaterFog on the MainCamera-tagged object, and the scale is written only on the frame the
 * state changes.
 */
using UnityEngine;

[System.Serializable]
public class WaterFlipNormals : MonoBehaviour
{
    public CameraWaterFog cameraScript;
    public bool underwater;
    public bool underwater_NeedsUpdate;

    public void Start()
    {

    }

    public void Update()
    {
        // The lookup repeats every frame until a CameraWaterFog is found.
        if (cameraScript == null)
            cameraScript = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraWaterFog>();
        if (cameraScript != null)
        {
            if (cameraScript.IsUnderwater() && !underwater)
            {
                underwater = true;

                underwater_NeedsUpdate = true;
            }
            if (!cameraScript.IsUnderwater() && underwater)
            {
                underwater = false;

                underwater_NeedsUpdate = true;
            }
        }

        if (underwater_NeedsUpdate)
        {
            if (underwater)
            {
                Vector3 vScale = transform.localScale;
                // Only y is replaced, so x and z keep their values.
                vScale.y = -1f;
                transform.localScale = vScale;
                underwater_NeedsUpdate = false;
            }
            else
            {
                Vector3 vScale = transform.localScale;
                vScale.y = 1f;
                transform.localScale = vScale;
                underwater_NeedsUpdate = false;
            }
        }
    }
}

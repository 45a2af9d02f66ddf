/*
 * Switches the scene's fog colour, fog start and end distances and ambient light between an
 * outside preset and an underwater preset, depending on where the camera is. Each frame the camera
 * counts as underwater when its x and z lie strictly inside a water object's collider bounds and
 * an upward ray from it hits that collider, so part of that water is above it. IsUnderwater
 * exposes the result, and WaterFlipNormals polls it. The settings are written on the first frame
 * after Start, on every underwater frame, and once on the frame the camera leaves the water.
 */
using UnityEngine;

[System.Serializable]
public class CameraFogState
{
    public Color fogcolor;
    public Color ambientLight;

    public float fogStartDistance;
    public float fogEndDistance;
}

[System.Serializable]
public class CameraWaterFog : MonoBehaviour
{
    /// <summary>
    /// Filled from the objects tagged Water for as long as the array is empty; each entry needs a
    /// Collider.
    /// </summary>
    public GameObject[] waterObjects;

    public CameraFogState outSideState;
    public CameraFogState underwaterState;

    private bool underwater;
    /// <summary>
    /// Set by Start, by each underwater hit and by leaving the water, and cleared once
    /// RenderSettings have been written.
    /// </summary>
    private bool underwater_NeedsUpdate;

    public bool IsUnderwater()
    {
        return underwater;
    }

    public void Start()
    {
        underwater_NeedsUpdate = true;
    }

    public void Update()
    {
        if (waterObjects.Length == 0)
        {
            waterObjects = GameObject.FindGameObjectsWithTag("Water");
        }
        bool previousUnderwater = underwater;
        underwater = false;
        Ray ray;
        RaycastHit hit;
        foreach (GameObject waterObject in waterObjects)
        {
            if (transform.position.x < waterObject.GetComponent<Collider>().bounds.max.x && transform.position.x > waterObject.GetComponent<Collider>().bounds.min.x && transform.position.z < waterObject.GetComponent<Collider>().bounds.max.z && transform.position.z > waterObject.GetComponent<Collider>().bounds.min.z) // INSIDE BOUNDS
            {
                // Collider.Raycast tests only this collider, so a ray from the camera straight up
                // hits only when this water's surface is above the camera.
                ray = new Ray(transform.position, Vector3.up);
                if (waterObject.GetComponent<Collider>().Raycast(ray, out hit, Mathf.Infinity))
                {
                    underwater = true;
                    underwater_NeedsUpdate = true;
                }
            }
        }
        // Leaving the water sets no flag inside the loop, so this check makes sure the outside
        // preset is applied again.
        if (previousUnderwater && !underwater)
        {
            underwater_NeedsUpdate = true;
        }
        if (underwater_NeedsUpdate)
        {
            if (underwater)
            {
                RenderSettings.ambientLight = underwaterState.ambientLight;
                RenderSettings.fogColor = underwaterState.fogcolor;

                RenderSettings.fogStartDistance = underwaterState.fogStartDistance;
                RenderSettings.fogEndDistance = underwaterState.fogEndDistance;
            }
            else
            {
                RenderSettings.ambientLight = outSideState.ambientLight;
                RenderSettings.fogColor = outSideState.fogcolor;

                RenderSettings.fogStartDistance = outSideState.fogStartDistance;
                RenderSettings.fogEndDistance = outSideState.fogEndDistance;
            }
            underwater_NeedsUpdate = false;
        }
    }
}

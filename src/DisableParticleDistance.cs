/*
 * Plays this object's particle system while the camera is nearer than distance and stops it
 * otherwise, finding the camera by the MainCamera tag when none is set.
 */
using UnityEngine;

[System.Serializable]
public class DisableParticleDistance : MonoBehaviour
{
    public Transform relativeCamera;
    public float distance;

    /// <summary>
    /// Remembers the last call so that Play and Stop run only when the threshold is crossed; with
    /// distance 20, Play runs once as the camera moves from 25 to 19.
    /// </summary>
    private bool play;

    public void Start()
    {

    }

    public void Update()
    {
        if (relativeCamera == null)
            relativeCamera = GameObject.FindGameObjectWithTag("MainCamera").transform;

        float dist = Vector3.Distance(transform.position, relativeCamera.position);
        if (dist < distance && !play)
        {
            GetComponent<ParticleSystem>().Play();

            play = true;
        }
        else if (dist >= distance && play)
        {
            GetComponent<ParticleSystem>().Stop();

            play = false;
        }
    }
}

/*
 * Keeps this object at the offset from relativeCamera it had at Start, so it moves with the camera
 * without turning with it.
 */
using UnityEngine;

[System.Serializable]
public class Sun : MonoBehaviour
{
    public Transform relativeCamera;
    private Vector3 initialOffset;

    public void Start()
    {
        initialOffset = transform.position - relativeCamera.position;
    }

    public void Update()
    {
        transform.position = relativeCamera.position + initialOffset;
    }
}

/*
 * Draws text with the immediate-mode GUI at this object's screen position as seen by
 * relativeCamera, shifted by a world offset and then by a pixel offset.
 */
using UnityEngine;

[System.Serializable]
public class LabelTransform : MonoBehaviour
{
    public Transform relativeCamera;
    public Vector3 offsetWorld;
    public Vector2 offsetScreen;

    public string text;

    private Rect position;
    private Vector3 worldToViewportPoint;
    private Camera relativeCamComponent;

    public void Start()
    {
        relativeCamComponent = relativeCamera.GetComponent<Camera>();
    }

    public void OnGUI()
    {
        worldToViewportPoint = relativeCamComponent.WorldToViewportPoint(transform.position + offsetWorld);
        position.x = worldToViewportPoint.x * Screen.width + offsetScreen.x;
        // Viewport y grows upward but GUI y grows downward, hence 1 - y; for example, viewport
        // (0.5, 0.5) on an 800 by 600 screen gives (400, 300) before offsetScreen is added.
        position.y = (1 - worldToViewportPoint.y) * Screen.height + offsetScreen.y;
        position.width = 300;
        position.height = 100;
        // A point behind the camera has a negative depth and is not drawn.
        if (worldToViewportPoint.z > 0)
            GUI.Label(position, text);
    }
}

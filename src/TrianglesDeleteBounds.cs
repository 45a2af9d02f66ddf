/*
 * Keeps a world-space box centred on this transform's position, using its local scale as the size,
 * so a scale of (1, 2, 1) gives a box 2 units tall. It runs in the editor as well, draws the box
 * as a white wire cube when drawBounds is set, and TrianglesDelete reads it.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class TrianglesDeleteBounds : MonoBehaviour
{
    public Bounds bounds;

    public bool drawBounds;

    public void Update()
    {
        bounds.center = transform.position;
        bounds.size = transform.localScale;
    }

    public void OnDrawGizmos()
    {
        if (drawBounds)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawWireCube(bounds.center, bounds.size);
        }
    }
}

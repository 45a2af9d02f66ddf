/*
 * Animates the water surface with moving cosine waves while the main camera is within distance,
 * recomputing the mesh on each physics step.
 */
using UnityEngine;

[System.Serializable]
public class WaterWave : MonoBehaviour
{
    private Mesh mesh;
    private Vector3[] defaultVertices;
    private Transform relativeCamera;
    public float distance = 40;

    public void Start()
    {
        mesh = GetComponent<MeshFilter>().mesh;
        // A copy of the starting vertices; each step starts from it so the offsets don't pile up.
        defaultVertices = mesh.vertices.Clone() as Vector3[];
    }

    public void FixedUpdate()
    {
        if (relativeCamera == null)
            relativeCamera = GameObject.FindGameObjectWithTag("MainCamera").transform;

        // Beyond distance, the mesh keeps the last shape it was given.
        float dist = Vector3.Distance(transform.position, relativeCamera.position);
        if (dist < distance)
        {
            Matrix4x4 localToWorld = transform.localToWorldMatrix;
            Matrix4x4 worldToLocal = transform.worldToLocalMatrix;

            Vector3[] vertices = defaultVertices.Clone() as Vector3[];

            for (int v = 0; v < vertices.Length; v++)
            {
                Vector3 worldSpaceVertice = localToWorld.MultiplyPoint3x4(vertices[v]);

                // Height offset from world x, z and time, at most 0.03 + 0.01 + 0.01 + 0.01 = 0.06
                // in size.
                worldSpaceVertice += new Vector3(0, Mathf.Cos(worldSpaceVertice.x * 0.3f + Time.time * 3) * 0.03f - Mathf.Cos(worldSpaceVertice.z * 1.5f + Time.time * 3) * 0.01f + Mathf.Cos(worldSpaceVertice.x * 0.5f + Time.time * 5) * 0.01f - Mathf.Cos(worldSpaceVertice.z * 0.6f + Time.time * 5) * 0.01f, 0);

                vertices[v] = worldToLocal.MultiplyPoint3x4(worldSpaceVertice);
            }

            mesh.vertices = vertices;
            // Normals and bounds are rebuilt to follow the moved vertices for lighting and
            // culling.
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }
    }
}

/*
 * Tiles the object it sits on into a grid of copies. Cells listed in water are sunk into pits,
 * with a water prefab on top and upright walls toward dry neighbours, and every piece is then bent
 * by a shared cosine height field. Start does all the work once: it measures the mesh, marks the
 * water cells, clones and places each tile, adds the walls, calls DisplaceVertices on each piece
 * and finally destroys the template. All pieces take the template's parent.
 */
using UnityEngine;

[System.Serializable]
public class CreateFloor : MonoBehaviour
{
    /// <summary>
    /// Grid size, with columns along x and rows along z.
    /// </summary>
    public Vector2 duplicates = new Vector2(5, 10);

    /// <summary>
    /// Cells given as (column, row) that get water; each must lie inside duplicates, or indexing
    /// hasWater throws.
    /// </summary>
    public Vector2[] water;
    public bool[,] hasWater;
    public Transform waterPrefab;

    public void Start()
    {

        MeshFilter meshFilter = GetComponent<MeshFilter>();
        // Full tile size from the mesh's half extents; for example, extents of 5 give a 10-unit
        // tile.
        float width = meshFilter.mesh.bounds.extents.x * 2;
        Vector2 bounds = new Vector2(width, (meshFilter.mesh.bounds.extents.z * 2));

        hasWater = new bool[(int)duplicates.x, (int)duplicates.y];

        foreach (Vector2 waterVector in water)
            hasWater[(int)waterVector.x, (int)waterVector.y] = true;

        for (int i = 0; i < duplicates.y; i++)
        {
            for (int j = 0; j < duplicates.x; j++)
            {
                // Tiles are laid starting from minus half the grid width; for example, with 5
                // columns of width 10 the x positions run -25, -15, -5, 5, 15.
                GameObject tempPlane = Object.Instantiate(gameObject, new Vector3((j * bounds.x) - duplicates.x * 0.5F * bounds.x, 0, (i * bounds.y) - duplicates.y * 0.5F * bounds.y), Quaternion.identity);
                // The clone also carries this component, and removing it stops the copy from
                // tiling again.
                Destroy(tempPlane.GetComponent<CreateFloor>());
                tempPlane.transform.parent = transform.parent;

                if (hasWater[j, i])
                {
                    Transform tempWater = Object.Instantiate(waterPrefab, tempPlane.transform.position, tempPlane.transform.rotation);
                    tempWater.parent = transform.parent;

                    // The water tile is lowered by the tile width, which leaves the prefab at the
                    // original height over a pit.
                    Vector3 v = tempPlane.transform.position;
                    v.y -= bounds.x;
                    tempPlane.transform.position = v;

                    // Walls are added only toward a neighbour cell inside the grid that has no
                    // water, so edge cells get none toward the outside. Each wall is cloned from
                    // the lowered tile before that tile is displaced, then rotated upright and
                    // raised half a tile toward the neighbour.
                    if (i < duplicates.y - 1 && !hasWater[j, i + 1])
                    {
                        GameObject sidePlane1 = Object.Instantiate(tempPlane, tempPlane.transform.position, tempPlane.transform.rotation);

                        sidePlane1.transform.Rotate(-90, 0, 0);
                        sidePlane1.transform.position = sidePlane1.transform.position + new Vector3(0, bounds.x * 0.5F, bounds.x * 0.5F);

                        DisplaceVertices(sidePlane1);

                        sidePlane1.transform.parent = transform.parent;
                    }

                    if (i > 0 && !hasWater[j, i - 1])
                    {
                        GameObject sidePlane2 = Object.Instantiate(tempPlane, tempPlane.transform.position, tempPlane.transform.rotation);

                        sidePlane2.transform.Rotate(90, 0, 0);
                        sidePlane2.transform.position = sidePlane2.transform.position + new Vector3(0, bounds.x * 0.5F, -bounds.x * 0.5F);

                        DisplaceVertices(sidePlane2);

                        sidePlane2.transform.parent = transform.parent;
                    }

                    if (j > 0 && !hasWater[j - 1, i])
                    {
                        GameObject sidePlane3 = Object.Instantiate(tempPlane, tempPlane.transform.position, tempPlane.transform.rotation);

                        sidePlane3.transform.Rotate(90, 90, 0);
                        sidePlane3.transform.position = sidePlane3.transform.position + new Vector3(-bounds.x * 0.5F, bounds.x * 0.5F, 0);

                        DisplaceVertices(sidePlane3);

                        sidePlane3.transform.parent = transform.parent;
                    }

                    if (j < duplicates.x - 1 && !hasWater[j + 1, i])
                    {
                        GameObject sidePlane4 = Object.Instantiate(tempPlane, tempPlane.transform.position, tempPlane.transform.rotation);

                        sidePlane4.transform.Rotate(90, -90, 0);
                        sidePlane4.transform.position = sidePlane4.transform.position + new Vector3(bounds.x * 0.5F, bounds.x * 0.5F, 0);

                        DisplaceVertices(sidePlane4);

                        sidePlane4.transform.parent = transform.parent;
                    }
                }

                // The tile is bent only after its walls are cloned, so the walls start from the
                // flat mesh and get their own displacement.
                DisplaceVertices(tempPlane);
            }
        }

        // Only the copies remain after the template is removed.
        Object.Destroy(gameObject);
    }

    /// <summary>
    /// Adds a height offset that depends only on each vertex's world x and z, so neighbouring
    /// pieces get equal heights where their vertices meet. At the world origin the terms sum to 0.2
    /// + 0.2 + 0.3 + 0.3 - 0.5 = 0.5.
    /// </summary>
    public void DisplaceVertices(GameObject plane)
    {
        MeshFilter meshFilter = plane.GetComponent<MeshFilter>();

        Vector3[] vertices = meshFilter.mesh.vertices;
        Matrix4x4 localToWorld = plane.transform.localToWorldMatrix;
        Matrix4x4 worldToLocal = plane.transform.worldToLocalMatrix;

        for (int v = 0; v < vertices.Length; v++)
        {
            Vector3 worldSpaceVertice = localToWorld.MultiplyPoint3x4(vertices[v]);

            worldSpaceVertice.y = worldSpaceVertice.y + Mathf.Cos(worldSpaceVertice.x * 0.04f) * 0.2f;
            worldSpaceVertice.y = worldSpaceVertice.y + Mathf.Cos(worldSpaceVertice.x * 0.02f) * 0.2f;
            worldSpaceVertice.y = worldSpaceVertice.y + Mathf.Cos(worldSpaceVertice.z * 0.02f) * 0.3f;
            worldSpaceVertice.y = worldSpaceVertice.y + Mathf.Cos(worldSpaceVertice.z * 0.03f) * 0.3f;
            worldSpaceVertice.y = worldSpaceVertice.y - Mathf.Cos(worldSpaceVertice.z * 0.001f) * 0.5f;

            vertices[v] = worldToLocal.MultiplyPoint3x4(worldSpaceVertice);
        }

        // Normals and bounds are rebuilt for the new shape, and the collider gets the bent mesh so
        // collisions match what is drawn.
        meshFilter.mesh.vertices = vertices;
        meshFilter.mesh.RecalculateNormals();
        meshFilter.mesh.RecalculateBounds();

        MeshCollider meshCollider = plane.GetComponent<MeshCollider>();
        meshCollider.sharedMesh = meshFilter.mesh;
    }

    public void Update()
    {

    }
}

/*
 * Removes, once at start, every body mesh triangle whose centre lies in any TrianglesDeleteBounds
 * under this object, and sets up RestoreTriangles to switch between the untouched mesh and the
 * trimmed one. Start makes the renderer use its own copy of the mesh and marks triangles in
 * deleteTriangles. DeleteBodyTriangles then rebuilds the index list from those marks, and Start
 * finally destroys the bound components and itself.
 */
using UnityEngine;

[System.Serializable]
public class TrianglesDelete : MonoBehaviour
{
    public SkinnedMeshRenderer bodyRenderer;

    private Mesh bodyMesh;

    private Vector3[] defaultBodyVertices;
    private int[] defaultBodyTriangles;

    private bool[] deleteTriangles;

    public void Start()
    {

        // The restorer keeps the shared mesh the renderer had before any copy is made.
        RestoreTriangles restorer = gameObject.AddComponent<RestoreTriangles>();
        restorer.meshRenderer = bodyRenderer;
        restorer.originalMesh = bodyRenderer.sharedMesh;

        bodyMesh = bodyRenderer.sharedMesh;
        // A mesh already named as a clone is edited in place; otherwise a copy is made so the
        // original stays whole.
        if (!CheckClone(bodyMesh))
        {
            bodyMesh = Object.Instantiate(bodyRenderer.sharedMesh);
            bodyRenderer.sharedMesh = bodyMesh;
        }

        TrianglesDeleteBounds[] deleteBounds = GetComponentsInChildren<TrianglesDeleteBounds>(true);

        if (deleteBounds.Length > 0)
        {
            defaultBodyVertices = new Vector3[bodyMesh.vertices.Length];
            defaultBodyTriangles = new int[bodyMesh.triangles.Length];
            deleteTriangles = new bool[bodyMesh.triangles.Length / 3];

            for (int j = 0; j < bodyMesh.vertices.Length; j++)
            {
                defaultBodyVertices[j] = bodyMesh.vertices[j];
            }

            for (int j = 0; j < bodyMesh.triangles.Length; j += 3)
            {
                defaultBodyTriangles[j] = bodyMesh.triangles[j];

                // Centre of the triangle's three corners, placed in world space with the
                // renderer's transform so it can be compared with the world-space bounds.
                Vector3 averageTriangle = (bodyRenderer.transform.TransformPoint(bodyMesh.vertices[bodyMesh.triangles[j]]) + bodyRenderer.transform.TransformPoint(bodyMesh.vertices[bodyMesh.triangles[j + 1]]) + bodyRenderer.transform.TransformPoint(bodyMesh.vertices[bodyMesh.triangles[j + 2]])) / 3;

                bool insideBounds = false;

                foreach (TrianglesDeleteBounds deleteBound in deleteBounds)
                    if (deleteBound.bounds.Contains(averageTriangle))
                        insideBounds = true;

                deleteTriangles[j / 3] = insideBounds;
            }
        }

        DeleteBodyTriangles();

        restorer.modifiedMesh = bodyMesh;

        foreach (TrianglesDeleteBounds deleteBound in deleteBounds)
            Destroy(deleteBound);

        Destroy(this);

    }

    /// <summary>
    /// True only when the name is longer than seven characters and ends in (Clone); for example,
    /// Body(Clone) passes, while a name of exactly (Clone) does not.
    /// </summary>
    public bool CheckClone(Mesh checkMesh)
    {
        string checkString = checkMesh.name;
        string cloneString = null;

        if (checkString.Length > 7)
            cloneString = checkString.Substring(checkString.Length - 7);

        return cloneString == "(Clone)";
    }

    public void DeleteBodyTriangles()
    {
        // No bounds were found, so the mesh keeps all its triangles.
        if (deleteTriangles == null)
            return;

        UnityScript.Lang.Array keptTriangles = new UnityScript.Lang.Array();

        // Triangles come as index triples; with 9 indices and flags false, true, false, indices
        // 0-2 and 6-8 are kept.
        for (int j = 0; j < bodyMesh.triangles.Length; j += 3)
        {
            if (!deleteTriangles[j / 3])
            {
                keptTriangles.Push(bodyMesh.triangles[j]);
                keptTriangles.Push(bodyMesh.triangles[j + 1]);
                keptTriangles.Push(bodyMesh.triangles[j + 2]);
            }
        }

        bodyMesh.triangles = keptTriangles.ToBuiltin(typeof(int)) as int[];
    }
}

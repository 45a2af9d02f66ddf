/*
 * Shows originalMesh or modifiedMesh on meshRenderer according to restore, checked every frame so
 * it can be toggled at runtime; TrianglesDelete adds this component and fills both meshes.
 */
using UnityEngine;

[System.Serializable]
public class RestoreTriangles : MonoBehaviour
{
    public Mesh originalMesh;
    public Mesh modifiedMesh;

    public SkinnedMeshRenderer meshRenderer;

    public bool restore;

    public void Start()
    {
    }

    public void Update()
    {
        if (restore)
        {
            // Compared first so that the mesh is assigned only when it changes.
            if (meshRenderer.sharedMesh != originalMesh)
                meshRenderer.sharedMesh = originalMesh;
        }
        else
        {
            if (meshRenderer.sharedMesh != modifiedMesh)
                meshRenderer.sharedMesh = modifiedMesh;
        }
    }
}

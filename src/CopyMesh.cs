using UnityEngine;

/// <summary>
/// Copies another filter's mesh reference each frame; only the field changes, not the filter.
/// </summary>
[System.Serializable]
public class CopyMesh : MonoBehaviour
{
    public MeshFilter otherMesh;
    private Mesh thisMesh;

    public void Start()
    {
        thisMesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
    }

    public void Update()
    {
        thisMesh = otherMesh.mesh;
        MeshCollider thisCollider = GetComponent<MeshCollider>();
    }
}

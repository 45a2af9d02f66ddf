using UnityEngine;

/// <summary>
/// Copies another filter's mesh to this object's filter and collider each frame.
/// </summary>
[System.Serializable]
public class CopyMesh : MonoBehaviour
{
    public MeshFilter otherMesh;
    private Mesh thisMesh;

    public void Start()
    {
        thisMesh = GetComponent<MeshFilter>().mesh;
    }

    public void Update()
    {
        thisMesh = otherMesh.mesh;
        MeshCollider thisCollider = GetComponent<MeshCollider>();
        GetComponent<MeshFilter>().sharedMesh = thisMesh;
        thisCollider.sharedMesh = thisMesh;
    }
}

// Stand-in for Unity's engine API: meshes, colliders, renderers, camera and particles, as far as
// the scripts call them. What only a renderer would show (normals, pixels) is not kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] vertexList = new Vector3[0];
        int[] triangleList = new int[0];
        internal MeshFilter instanceOwner;

        public Bounds bounds { get; private set; }
        public Vector3[] vertices { get => (Vector3[])vertexList.Clone(); set => vertexList = (Vector3[])value.Clone(); }

        public int[] triangles
        {
            get => (int[])triangleList.Clone();
            set
            {
                triangleList = (int[])value.Clone();
                RecalculateBounds();
            }
        }

        public void RecalculateBounds() { bounds = Bounds.Enclosing(vertexList); }
        /// <summary>
        /// Empty here; Unity computes the mesh's normals from its triangles.
        /// </summary>
        public void RecalculateNormals() { }

        internal override Object Copy()
        {
            Mesh copy = (Mesh)base.Copy();
            copy.name += "(Clone)";
            copy.instanceOwner = null;
            return copy;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // On first use the filter gets its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh.instanceOwner != this)
                {
                    // The copy here gets (Clone) appended to its name; Unity names the mesh that
                    // MeshFilter.mesh makes with Instance appended.
                    sharedMesh = Instantiate(sharedMesh);
                    sharedMesh.instanceOwner = this;
                }
                return sharedMesh;
            }
        }
    }

    public abstract class Collider : Component
    {
        public abstract Bounds bounds { get; }

        // The ray is tested against the collider's world box.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            // Unity's MeshCollider tests the mesh's own triangles, so a ray through an empty part
            // of the box hits here but misses there.
            hitInfo = new RaycastHit();
            float near = 0, far = maxDistance;
            for (int axis = 0; axis < 3; axis++)
            {
                float origin = ray.origin[axis], direction = ray.direction[axis];
                float low = bounds.min[axis], high = bounds.max[axis];
                if (direction == 0)
                {
                    if (origin < low || origin > high)
                        return false;
                    continue;
                }
                float t1 = (low - origin) / direction, t2 = (high - origin) / direction;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far)
                return false;
            hitInfo.distance = near;
            hitInfo.point = ray.origin + ray.direction * near;
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        public override Bounds bounds
        {
            get
            {
                Matrix4x4 localToWorld = transform.localToWorldMatrix;
                Vector3 center = sharedMesh.bounds.center, extents = sharedMesh.bounds.extents;
                return Bounds.Enclosing(Enumerable.Range(0, 8).Select(corner => localToWorld.MultiplyPoint3x4(center + new Vector3(
                    extents.x * ((corner & 1) * 2 - 1), extents.y * ((corner & 2) - 1), extents.z * ((corner & 4) / 2 - 1)))));
            }
        }
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Texture GetTexture(string name) => textures.GetValueOrDefault(name);
        public void SetTexture(string name, Texture value) { textures[name] = value; }
    }

    public class Texture : Object
    {
        public float mipMapBias;
    }

    public class Camera : Component
    {
        public float fieldOfView = 60;

        // Perspective projection: x and y run 0 to 1 across the view, z is the depth.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2) * local.z;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(0.5f + local.x / halfWidth / 2, 0.5f + local.y / halfHeight / 2, local.z);
        }
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Color32 color;
            public float lifetime;
        }

        List<Particle> particles = new List<Particle>();

        public Color startColor = Color.white;

        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only the flag changes: nothing here emits, moves or ages particles, which Unity's system
        /// does each frame.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public int GetParticles(Particle[] buffer)
        {
            int count = Math.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, count);
            return count;
        }

        // A particle with no lifetime left is dropped.
        public void SetParticles(Particle[] buffer, int size)
        {
            particles = buffer.Take(size).Where(particle => particle.lifetime > 0).ToList();
        }
    }
}

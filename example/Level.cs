/*
 * Builds the level's scene in code and returns the objects the program reads back. Build creates
 * each object with new GameObject, which also adds it to Host.objects, then adds scripts and sets
 * their fields. The camera comes first and the water comes before the floor, because later fields
 * hold their transforms. Plane makes the grid meshes, AddPlane gives an object a mesh filter and a
 * mesh collider that share one mesh, and Child hangs a new object under a parent at a local
 * position.
 */
using UnityEngine;

/// <summary>
/// The level's one scene, built in code as its scene file holds it, with every script on its
/// objects and their fields set.
/// </summary>
public class Level
{
    public GameObject camera, floor, water, fog, sun, warrior, body, shield, shieldCollider, sword, placingBounds;

    public static Level Build()
    {
        Level level = new Level();

        level.camera = new GameObject("Main Camera") { tag = "MainCamera" };
        level.camera.transform.position = new Vector3(0, 10, -30);
        level.camera.AddComponent<Camera>();
        CameraWaterFog waterFog = level.camera.AddComponent<CameraWaterFog>();
        waterFog.waterObjects = new GameObject[0];
        waterFog.outSideState = new CameraFogState { fogcolor = new Color(0.7f, 0.8f, 0.9f), ambientLight = new Color(0.5f, 0.5f, 0.5f), fogStartDistance = 20, fogEndDistance = 200 };
        waterFog.underwaterState = new CameraFogState { fogcolor = new Color(0.1f, 0.3f, 0.5f), ambientLight = new Color(0.2f, 0.3f, 0.4f), fogStartDistance = 1, fogEndDistance = 30 };
        HideCursor hideCursor = level.camera.AddComponent<HideCursor>();
        hideCursor.lockCursor = true;
        hideCursor.toggleKey = KeyCode.C;
        level.camera.AddComponent<ResetPosition>().useInitialPosition = true;

        // The water prefab is kept aside, as an asset would be.
        level.water = new GameObject("Water") { tag = "Water" };
        // At (1000, 0, 1000) it lies far from the floor and the camera; the floor's waterPrefab
        // below refers to its transform.
        level.water.transform.position = new Vector3(1000, 0, 1000);
        AddPlane(level.water, Plane("Water Plane", 10, 2));
        level.water.AddComponent<WaterFlipNormals>();
        level.water.AddComponent<WaterWave>();

        level.floor = new GameObject("Floor");
        AddPlane(level.floor, Plane("Floor Plane", 10, 2));
        CreateFloor createFloor = level.floor.AddComponent<CreateFloor>();
        createFloor.duplicates = new Vector2(4, 3);
        createFloor.water = new[] { new Vector2(1, 1), new Vector2(2, 1) };
        createFloor.waterPrefab = level.water.transform;

        // Bounds takes a size, so this box spans (-15, -10, -10) to (5, 0, 0): the camera spot
        // (-10, -2, -5) that the program tries lies inside, and (-10, 5, -5) lies above its top.
        new GameObject("Water Areas").AddComponent<WaterAreas>().areas = new[] { new WaterArea { bounds = new Bounds(new Vector3(-5, -5, -5), new Vector3(20, 10, 10)) } };

        level.sun = new GameObject("Sun");
        level.sun.transform.position = new Vector3(100, 200, 50);
        level.sun.AddComponent<Sun>().relativeCamera = level.camera.transform;

        level.fog = new GameObject("Fog");
        level.fog.transform.position = new Vector3(0, 2, 40);
        Color32 white = new Color32(200, 200, 200, 128);
        ParticleSystem particles = level.fog.AddComponent<ParticleSystem>();
        particles.startColor = new Color(200 / 255f, 200 / 255f, 200 / 255f);
        particles.SetParticles(new[]
        {
            new ParticleSystem.Particle { position = new Vector3(0, 2, 39), color = white, lifetime = 10 },
            new ParticleSystem.Particle { position = new Vector3(0, 2, 37), color = white, lifetime = 10 },
            new ParticleSystem.Particle { position = new Vector3(0, 2, 60), color = white, lifetime = 10 },
        }, 3);
        level.fog.AddComponent<Fog>().relativeCamera = level.camera.transform;
        DisableParticleDistance particleDistance = level.fog.AddComponent<DisableParticleDistance>();
        particleDistance.relativeCamera = level.camera.transform;
        // The fog object at (0, 2, 40) is about 70.5 from the camera's start at (0, 10, -30), and
        // 3 from the spot (0, 2, 37) the program later moves the camera to.
        particleDistance.distance = 30;

        // The warrior's animated rig, and a second rig (the armour) that copies it.
        level.warrior = new GameObject("Warrior");
        level.warrior.transform.position = new Vector3(20, 0, 20);
        Transform hip = Child(level.warrior.transform, "Bip01", new Vector3(0, 1, 0));
        Child(Child(hip, "Spine", new Vector3(0, 0.5f, 0)), "Arm", new Vector3(0.3f, 0.4f, 0));
        Transform armourHip = Child(Child(level.warrior.transform, "Armour", new Vector3(0, 0, 0)), "Bip01", new Vector3(0, 1, 0));
        Transform armourSpine = Child(armourHip, "Spine", new Vector3(0, 0.5f, 0));
        // The array's Child calls run first, creating Arm and a Cape bone that has no match in the
        // first rig; these four are the only bones that get CopyAnimation.
        foreach (Transform bone in new[] { armourHip, armourSpine, Child(armourSpine, "Arm", new Vector3(0.3f, 0.4f, 0)), Child(armourHip, "Cape", new Vector3(0, 0, -0.2f)) })
            bone.gameObject.AddComponent<CopyAnimation>();

        level.body = Child(level.warrior.transform, "Body", new Vector3(0, 1, 0)).gameObject;
        SkinnedMeshRenderer bodyRenderer = level.body.AddComponent<SkinnedMeshRenderer>();
        bodyRenderer.sharedMesh = Plane("Body", 2, 2);
        Material skin = new Material { mainTexture = new Texture { name = "Skin" } };
        skin.SetTexture("_BumpMap", new Texture { name = "Skin Normals" });
        bodyRenderer.sharedMaterials = new[] { skin, new Material { mainTexture = new Texture { name = "Armour" } } };
        level.body.AddComponent<TrianglesDelete>().bodyRenderer = bodyRenderer;
        level.body.AddComponent<mipmap2>();
        Transform armourBounds = Child(level.body.transform, "Armour Bounds", new Vector3(0.5f, 0, 0));
        armourBounds.localScale = new Vector3(1, 1, 2);
        // The box is read after localScale is set above, and only once, so it is a world box that
        // stays put if the object moves. Centre (20.5, 1, 20) and size (1, 1, 2) span x 20 to 21,
        // y 0.5 to 1.5 and z 19 to 21, which holds 6 of the body's 9 vertices, those at world x 20
        // or 21.
        armourBounds.gameObject.AddComponent<TrianglesDeleteBounds>().bounds = new Bounds(armourBounds.position, armourBounds.localScale);

        level.shield = Child(level.warrior.transform, "Shield", new Vector3(0.5f, 1, 0)).gameObject;
        level.shield.AddComponent<MeshFilter>().sharedMesh = Plane("Shield", 1, 1);
        level.shieldCollider = Child(level.warrior.transform, "Shield Collider", new Vector3(0.5f, 1, 0)).gameObject;
        AddPlane(level.shieldCollider, Plane("Placeholder", 0.1f, 1));
        level.shieldCollider.AddComponent<CopyMesh>().otherMesh = level.shield.GetComponent<MeshFilter>();

        level.sword = new GameObject("Sword");
        level.sword.transform.position = new Vector3(25, 0.5f, 20);
        LabelTransform swordLabel = level.sword.AddComponent<LabelTransform>();
        swordLabel.relativeCamera = level.camera.transform;
        swordLabel.text = "Pick up the sword.";
        swordLabel.offsetWorld = new Vector3(0, 1, 0);
        swordLabel.offsetScreen = new Vector2(-100, 0);
        TestWorldLabels labels = level.sword.AddComponent<TestWorldLabels>();
        labels.sword = level.sword.transform;
        labels.warrior = level.warrior.transform;
        labels.relativeCamera = level.camera.transform;

        // A box being placed, as in the editor.
        level.placingBounds = new GameObject("Placing Bounds");
        level.placingBounds.transform.position = new Vector3(0, 1, 10);
        level.placingBounds.transform.localScale = new Vector3(2, 2, 2);
        level.placingBounds.AddComponent<TrianglesDeleteBounds>().drawBounds = true;

        new GameObject("Level").AddComponent<ResetLevel>().resetKey = KeyCode.L;
        return level;
    }

    /// <summary>
    /// A flat square of the given size in x and z, split into cells of two triangles each.
    /// </summary>
    public static Mesh Plane(string name, float size, int cells)
    {
        // Vertices go in rows along z, each row running along x, so row i, column j is index i *
        // (cells + 1) + j; each cell adds 6 triangle indices. Every call here passes cells of at
        // least 1, which the divisions below need.
        Vector3[] vertices = new Vector3[(cells + 1) * (cells + 1)];
        int[] triangles = new int[cells * cells * 6];
        for (int i = 0; i <= cells; i++)
            for (int j = 0; j <= cells; j++)
                vertices[i * (cells + 1) + j] = new Vector3(size * j / cells - size / 2, 0, size * i / cells - size / 2);
        for (int cell = 0; cell < cells * cells; cell++)
        {
            // Integer division gives the cell's row and % gives its column: with 2 cells, cell 3
            // is row 1, column 1, so the corner is 1 * 3 + 1 = 4.
            int corner = cell / cells * (cells + 1) + cell % cells;
            // Corner 4 gives (4, 7, 5) and (5, 7, 8); seen from above, each runs clockwise, the
            // winding Unity draws as the front face.
            new[] { corner, corner + cells + 1, corner + 1, corner + 1, corner + cells + 1, corner + cells + 2 }.CopyTo(triangles, cell * 6);
        }
        // The initializer sets vertices before triangles, because Unity checks triangle indices
        // against the vertices already set, and the triangles setter recalculates the bounds from
        // them.
        return new Mesh { name = name, vertices = vertices, triangles = triangles };
    }

    public static void AddPlane(GameObject owner, Mesh mesh)
    {
        // Both components get the same Mesh; if a script swaps one for another mesh, such as the
        // copy MeshFilter.mesh makes, the other keeps the old one.
        owner.AddComponent<MeshFilter>().sharedMesh = mesh;
        owner.AddComponent<MeshCollider>().sharedMesh = mesh;
    }

    public static Transform Child(Transform parent, string name, Vector3 localPosition)
    {
        Transform child = new GameObject(name).transform;
        // Parenting first and then setting the local position places the child relative to its
        // parent; in the other order, the parent setter would keep the world position and lose the
        // offset.
        child.parent = parent;
        child.localPosition = localPosition;
        return child;
    }
}

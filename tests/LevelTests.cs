/*
 * Builds the example scene with Level.Build, runs it through single Host frames and checks what
 * the frame loop changed or printed. The constructor empties the static scene before building, so
 * each test starts from a fresh level. Frame captures console output around one Host.RunFrame, and
 * that is how labels, gizmos and log lines are asserted. Each test sets its state first, such as
 * camera position, pressed keys or component fields, and then runs a frame, because the effects
 * only show once the loop has run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's scene, time and input are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the example's scene (or a piece of it) and runs it through the frame loop.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// xUnit creates a new LevelTests for each test, so each test gets its own built level.
    /// </summary>
    readonly Level level;

    public LevelTests()
    {
        // Host.objects is static, so without this Named would also find objects left over from the
        // previous test.
        Host.ClearScene();
        level = Level.Build();
    }

    // Runs one frame and returns what it drew or logged.
    static string Frame()
    {
        // The original writer is saved and put back after the frame, so later output is not
        // captured into the returned string.
        TextWriter console = System.Console.Out;
        StringWriter drawn = new StringWriter();
        System.Console.SetOut(drawn);
        Host.RunFrame();
        System.Console.SetOut(console);
        return drawn.ToString();
    }

    /// <summary>
    /// Matches exact names, so a copy is found as "Water(Clone)" and a copy of a copy as
    /// "Floor(Clone)(Clone)"; results keep the order of Host.objects.
    /// </summary>
    static GameObject[] Named(string name) => Host.objects.Where(o => o.name == name).ToArray();

    [Fact]
    public void ExampleRunsToItsEnd()
    {
        StringWriter output = new StringWriter();
        System.Console.SetOut(output);
        // Runs the assembly's entry point with an empty argument array, as a program start would,
        // and collects its whole console output.
        typeof(Level).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
        // No writer was saved here, so a new auto-flushing writer on standard output is installed
        // in place of the capturing one.
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains("CameraWaterFog: underwater True", output.ToString());
        Assert.Contains("ResetLevel: 41 objects, 12 tiles, sword label back: True", output.ToString());
    }

    [Fact]
    public void CopyMeshShowsTheOtherFiltersMesh()
    {
        Frame();
        Mesh other = level.shield.GetComponent<MeshFilter>().sharedMesh;
        // Assert.Same compares references, so the filter and the collider on shieldCollider must
        // both hold the shield's very mesh, not a copy of it.
        Assert.Same(other, level.shieldCollider.GetComponent<MeshFilter>().sharedMesh);
        Assert.Same(other, level.shieldCollider.GetComponent<MeshCollider>().sharedMesh);
    }

    [Fact]
    public void UnderwaterOnlyInsideTheFootprintBelowTheSurface()
    {
        Frame();
        CameraWaterFog waterFog = level.camera.GetComponent<CameraWaterFog>();
        Assert.Equal(3, waterFog.waterObjects.Length);
        Transform waterCopy = Named("Water(Clone)")[0].transform;
        // The first and third positions are the same, so the state must flip back after going out;
        // x = -30 lies outside the water and y = 2 lies above its surface.
        foreach ((Vector3 position, bool underwater) in new[] { (new Vector3(-10, -2, -5), true), (new Vector3(-30, -2, -5), false), (new Vector3(-10, -2, -5), true), (new Vector3(-10, 2, -5), false) })
        {
            level.camera.transform.position = position;
            Frame();
            Assert.Equal(underwater, waterFog.IsUnderwater());
            Assert.Equal(underwater ? 30 : 200, RenderSettings.fogEndDistance);
            // While underwater the water copy is mirrored in y, and the fog end distance drops
            // from 200 to 30.
            Assert.Equal(underwater ? -1 : 1, waterCopy.localScale.y);
        }
    }

    [Fact]
    public void WavesMoveOnlyNearTheCamera()
    {
        Frame();
        // Time is read between the two frames, so the expected wave must equal what the second
        // frame computed with that time value.
        float time = Time.time;
        Frame();
        Vector3 vertex = Named("Water(Clone)")[0].GetComponent<MeshFilter>().sharedMesh.vertices[0];
        // (-15, -10) is the x and z of vertex 0; the four cosine terms give the expected height,
        // which is compared to 4 decimals.
        float x = -15, z = -10;
        float wave = Mathf.Cos(x * 0.3f + time * 3) * 0.03f - Mathf.Cos(z * 1.5f + time * 3) * 0.01f + Mathf.Cos(x * 0.5f + time * 5) * 0.01f - Mathf.Cos(z * 0.6f + time * 5) * 0.01f;
        Assert.Equal(wave, vertex.y, 4);
        // The original water is not moved by the waves and keeps every vertex at y = 0.
        Assert.All(level.water.GetComponent<MeshFilter>().sharedMesh.vertices, v => Assert.Equal(0, v.y));
    }

    [Fact]
    public void FloorIsTiledWithWaterPitsAndWallsTowardDryNeighbours()
    {
        // Set before the first frame, so the floor is built with cells (0,0) and (1,0) as pits.
        level.floor.GetComponent<CreateFloor>().water = new[] { new Vector2(0, 0), new Vector2(1, 0) };
        Frame();
        // The template named Floor is removed after tiling, leaving 12 clones.
        Assert.Empty(Named("Floor"));
        Assert.Equal(12, Named("Floor(Clone)").Length);
        Assert.Equal(new[] { -20f, -10f }, Named("Water(Clone)").Select(w => w.transform.position.x));
        // Each water cell gets both a water copy and a floor tile lowered to y = -10 at the same
        // x; cells 0 and 1 map to x = -20 and -10, 10 units apart.
        Assert.Equal(new[] { -20f, -10f }, Named("Floor(Clone)").Where(t => t.transform.position.y == -10).Select(t => t.transform.position.x));
        // Corner cell (0,0): a wall toward (0,1) only; cell (1,0): toward (1,1) and (2,0).
        Assert.Equal(new[] { "(-20.00, -5.00, -10.00)", "(-10.00, -5.00, -10.00)", "(-5.00, -5.00, -15.00)" },
            Named("Floor(Clone)(Clone)").Select(w => w.transform.position.ToString()));
        GameObject tile = Named("Floor(Clone)")[0];
        // TransformPoint puts the vertex in world space, so the expected height at (-25, -20) is
        // the tile base of -10 plus the cosine bumps in x and z.
        Vector3 corner = tile.transform.TransformPoint(tile.GetComponent<MeshFilter>().sharedMesh.vertices[0]);
        float x = -25, z = -20;
        Assert.Equal(-10 + Mathf.Cos(x * 0.04f) * 0.2f + Mathf.Cos(x * 0.02f) * 0.2f + Mathf.Cos(z * 0.02f) * 0.3f + Mathf.Cos(z * 0.03f) * 0.3f - Mathf.Cos(z * 0.001f) * 0.5f, corner.y, 4);
        // The collider holds the same mesh, so collisions follow the bumpy surface.
        Assert.Same(tile.GetComponent<MeshFilter>().sharedMesh, tile.GetComponent<MeshCollider>().sharedMesh);
    }

    [Fact]
    public void ArmourBonesFollowTheirPairsChange()
    {
        // Bones are paired by path: Bip01/Spine under the warrior and the same path under Armour.
        Transform spine = level.warrior.transform.Find("Bip01/Spine"), armourSpine = level.warrior.transform.Find("Armour/Bip01/Spine");
        // The armour spine gets its own position and rotation first; afterwards it must have taken
        // on only its pair's change, not copied its values.
        armourSpine.localPosition = new Vector3(0, 0.6f, 0);
        armourSpine.localRotation = Quaternion.Euler(0, 90, 0);
        // The log from the first frame is kept, because the missing-pair message for Cape is
        // written then.
        string log = Frame();
        spine.localPosition = new Vector3(0, 0.7f, 0);
        spine.localRotation = Quaternion.Euler(0, 0, 30);
        Frame();
        Assert.Equal("(0.00, 0.80, 0.00)", armourSpine.localPosition.ToString());
        Assert.Equal((Quaternion.Euler(0, 90, 0) * Quaternion.Euler(0, 0, 30)).ToString(), armourSpine.localRotation.ToString());
        Assert.Contains("The bone object Cape couldn't find its pair", log);
        // Cape has no pair, so its copying component is removed.
        Assert.Null(level.warrior.transform.Find("Armour/Bip01/Cape").GetComponent<CopyAnimation>());
    }

    [Fact]
    public void FogPlaysNearFadesByNearnessAndStopsFar()
    {
        ParticleSystem particles = level.fog.GetComponent<ParticleSystem>();
        Frame();
        Assert.False(particles.isPlaying);
        // This position is near the fog; two frames run before the playing check.
        level.camera.transform.position = new Vector3(0, 2, 37);
        Frame();
        Frame();
        Assert.True(particles.isPlaying);
        ParticleSystem.Particle[] left = new ParticleSystem.Particle[10];
        // The buffer holds 10, but only two particles remain after the one at the camera was
        // removed.
        Assert.Equal(2, particles.GetParticles(left));
        // 2 of 5 units away keeps 2/5 of the grey 200, frame after frame, and its alpha; the one at the camera is gone.
        Assert.Equal(new byte[] { 80, 200 }, left.Take(2).Select(p => p.color.r));
        Assert.Equal(new byte[] { 128, 128 }, left.Take(2).Select(p => p.color.a));
        // Back at the origin the camera is far from the fog, and the system stops.
        level.camera.transform.position = new Vector3(0, 2, 0);
        Frame();
        Assert.False(particles.isPlaying);
    }

    [Fact]
    public void CursorPositionAndLevelKeys()
    {
        Frame();
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // Both keys are pressed before the frame and the camera is moved between them, so one
        // frame must free the cursor and reset the camera to (0, 10, -30).
        Host.PressKey(KeyCode.C);
        level.camera.transform.position = new Vector3(5, 5, 5);
        Host.PressKey(KeyCode.R);
        Frame();
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal("(0.00, 10.00, -30.00)", level.camera.transform.position.ToString());
        int loaded = -1;
        // Records the requested level index instead of loading; pressing L must request level 0
        // and empty the scene.
        Application.levelLoader = index => loaded = index;
        Host.PressKey(KeyCode.L);
        Frame();
        Assert.Equal(0, loaded);
        Assert.Empty(Host.objects);
    }

    [Fact]
    public void HintMovesToTheWarriorAndGoesTwoSecondsAfterTheFirstClick()
    {
        Assert.Contains("GUI.Label (x:851.8, y:466.0, width:300.0, height:100.0): Pick up the sword.", Frame());
        // Parenting the sword to the warrior counts as picking it up; the sword's label is gone
        // after one frame and the next frame shows the mouse hint.
        level.sword.transform.parent = level.warrior.transform;
        Frame();
        Assert.Null(level.sword.GetComponent<LabelTransform>());
        Assert.Contains("Click and hold left mouse button", Frame());
        Host.PressMouseButton(0);
        // The warrior's label is still there after 100 frames with the button pressed and is gone
        // two frames later.
        for (int i = 0; i < 100; i++)
            Frame();
        Assert.NotNull(level.warrior.GetComponent<LabelTransform>());
        Frame();
        Frame();
        Assert.Null(level.warrior.GetComponent<LabelTransform>());
    }

    [Fact]
    public void TrianglesInsideTheBoundsAreCutFromACopy()
    {
        SkinnedMeshRenderer body = level.body.GetComponent<SkinnedMeshRenderer>();
        Mesh original = body.sharedMesh;
        Frame();
        // The renderer now uses a copy, so the original mesh keeps all 8 triangles.
        Assert.Equal("Body(Clone)", body.sharedMesh.name);
        Assert.Equal(8, original.triangles.Length / 3);
        // The kept triangles lie on the side of the body away from the armour bounds.
        Assert.Equal(4, body.sharedMesh.triangles.Length / 3);
        // Every vertex of every kept triangle has x <= 0 in the original mesh.
        Assert.All(body.sharedMesh.triangles, t => Assert.True(original.vertices[t].x <= 0));
        // Passing true also searches inactive children; the bounds objects and the cutting
        // component are both removed after cutting.
        Assert.Empty(level.body.GetComponentsInChildren<TrianglesDeleteBounds>(true));
        Assert.Null(level.body.GetComponent<TrianglesDelete>());
        RestoreTriangles restorer = level.body.GetComponent<RestoreTriangles>();
        // restore puts the original mesh back by reference, and clearing it cuts the mesh again
        // down to 4 triangles.
        restorer.restore = true;
        Frame();
        Assert.Same(original, body.sharedMesh);
        restorer.restore = false;
        Frame();
        Assert.Equal(4, body.sharedMesh.triangles.Length / 3);
    }

    [Fact]
    public void WithoutBoundsEveryTriangleStays()
    {
        // The bounds are destroyed before the first frame, so a copy is still made but no triangle
        // is cut.
        Object.Destroy(level.body.transform.Find("Armour Bounds").gameObject);
        Frame();
        Assert.Equal("Body(Clone)", level.body.GetComponent<SkinnedMeshRenderer>().sharedMesh.name);
        Assert.Equal(8, level.body.GetComponent<SkinnedMeshRenderer>().sharedMesh.triangles.Length / 3);
    }

    [Fact]
    public void PlacedBoundsFollowTheTransform()
    {
        level.placingBounds.transform.position = new Vector3(3, 4, 5);
        level.placingBounds.transform.localScale = new Vector3(1, 2, 3);
        // The wire cube takes the position as its centre and the scale as its size.
        Assert.Contains("Gizmos.DrawWireCube center (3.00, 4.00, 5.00) size (1.00, 2.00, 3.00)", Frame());
        // The half sizes are 0.5, 1 and 1.5, so the bounds reach 3.5, 5 and 6.5, and (3.4, 4.9,
        // 6.4) lies just inside.
        Assert.True(level.placingBounds.GetComponent<TrianglesDeleteBounds>().bounds.Contains(new Vector3(3.4f, 4.9f, 6.4f)));
    }

    [Fact]
    public void SunKeepsItsOffsetAndTexturesGetTheMipBias()
    {
        Frame();
        level.camera.transform.position = new Vector3(7, 8, 9);
        Frame();
        // The sun keeps its offset from the camera: (7, 8, 9) + (100, 190, 80) = (107, 198, 89).
        Assert.Equal("(107.00, 198.00, 89.00)", level.sun.transform.position.ToString());
        Material skin = level.body.GetComponent<Renderer>().sharedMaterials[0];
        // The -0.5 mip bias is set on both the main texture and the bump map.
        Assert.Equal(-0.5f, skin.mainTexture.mipMapBias);
        Assert.Equal(-0.5f, skin.GetTexture("_BumpMap").mipMapBias);
        // The armour material has no bump map; its main texture still gets the bias.
        Assert.Equal(-0.5f, level.body.GetComponent<Renderer>().sharedMaterials[1].mainTexture.mipMapBias);
    }
}

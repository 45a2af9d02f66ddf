// The start: does the host's part for the level. It builds the scene, runs frames through the
// engine stand-in with scripted input, and prints what each script did.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

Level level = Level.Build();
// The lambda assigns the captured local level, so after a reload, later reads of level see the
// rebuilt objects. Camera and waterFog below still hold the first scene's objects, and the index
// is not used.
Application.levelLoader = index => level = Level.Build();
Transform camera = level.camera.transform;
CameraWaterFog waterFog = level.camera.GetComponent<CameraWaterFog>();

Run("frame 1: every script starts", 1);
// Each Instantiate appends (Clone) to the name, so a copy of a copy reads Floor(Clone)(Clone).
// Counts match whole names exactly, and y < 0 marks a tile placed below y 0.
Print($"CreateFloor: {Count("Floor(Clone)")} tiles, {Count("Floor(Clone)(Clone)")} walls, {Count("Water(Clone)")} water copies, "
    + $"{Host.objects.Count(o => o.name == "Floor(Clone)" && o.transform.position.y < 0)} sunken tiles, template left: {Count("Floor")}");
// First throws if no tile exists, so this needs frame 1 to have made copies.
GameObject tile = Host.objects.First(o => o.name == "Floor(Clone)");
Print($"  tile at {tile.transform.position}: first vertex bent to {tile.transform.TransformPoint(tile.GetComponent<MeshFilter>().sharedMesh.vertices[0])}, "
    + $"collider mesh is the bent mesh: {tile.GetComponent<MeshCollider>().sharedMesh == tile.GetComponent<MeshFilter>().sharedMesh}");
// Level.Build adds no RestoreTriangles, so this needs one on the body after frame 1; if
// GetComponent gives null, the member access that follows throws.
Mesh originalBody = level.body.GetComponent<RestoreTriangles>().originalMesh;
// Triangle counts are index counts divided by 3; the body's mesh was built with 8.
Print($"TrianglesDelete: {originalBody.name} keeps {originalBody.triangles.Length / 3} triangles, the body shows "
    + $"{level.body.GetComponent<SkinnedMeshRenderer>().sharedMesh.name} with {level.body.GetComponent<SkinnedMeshRenderer>().sharedMesh.triangles.Length / 3}; "
    + $"bounds left: {level.body.GetComponentsInChildren<TrianglesDeleteBounds>(true).Length}, TrianglesDelete left: {level.body.GetComponent<TrianglesDelete>() != null}");
Material skin = level.body.GetComponent<Renderer>().sharedMaterials[0];
Print($"mipmap2: main texture bias {skin.mainTexture.mipMapBias}, _BumpMap bias {skin.GetTexture("_BumpMap").mipMapBias}; "
    + $"armour (no _BumpMap) bias {level.body.GetComponent<Renderer>().sharedMaterials[1].mainTexture.mipMapBias}");
Print($"HideCursor: visible {Cursor.visible}, {Cursor.lockState}");
Print($"WaterAreas: {Host.objects.First(o => o.name == "Water Areas").GetComponent<WaterAreas>().areas.Length} area, "
    + $"min {Host.objects.First(o => o.name == "Water Areas").GetComponent<WaterAreas>().areas[0].bounds.min}");
Print($"CopyAnimation: {level.warrior.GetComponentsInChildren<CopyAnimation>(true).Length} bones follow the rig");

Run("frame 2", 1);
Print($"CopyMesh: the shield collider shows {level.shieldCollider.GetComponent<MeshFilter>().sharedMesh.name}, its collider {level.shieldCollider.GetComponent<MeshCollider>().sharedMesh.name}");
Print($"RestoreTriangles: restore {level.body.GetComponent<RestoreTriangles>().restore}, shows {level.body.GetComponent<SkinnedMeshRenderer>().sharedMesh.name}");
level.body.GetComponent<RestoreTriangles>().restore = true;
Run("restore set", 1);
Print($"RestoreTriangles: restore {level.body.GetComponent<RestoreTriangles>().restore}, shows {level.body.GetComponent<SkinnedMeshRenderer>().sharedMesh.name}");
level.body.GetComponent<RestoreTriangles>().restore = false;

// Only (-10, -2, -5) is inside the water area's box, whose top is y 0; the last spot is the
// camera's starting position.
foreach ((string where, Vector3 position) in new[] { ("above the water", new Vector3(-10, 5, -5)), ("under the water", new Vector3(-10, -2, -5)), ("out again", new Vector3(0, 10, -30)) })
{
    camera.position = position;
    Run($"camera {where} at {position}", 1);
    GameObject waterCopy = Host.objects.First(o => o.name == "Water(Clone)");
    Print($"CameraWaterFog: underwater {waterFog.IsUnderwater()}, fog {RenderSettings.fogColor} from {RenderSettings.fogStartDistance} to {RenderSettings.fogEndDistance}, ambient {RenderSettings.ambientLight}");
    Print($"WaterFlipNormals: water y scale {waterCopy.transform.localScale.y}; Sun at {level.sun.transform.position}, offset from the camera {level.sun.transform.position - camera.position}");
    Print($"WaterWave: near copy's vertex heights {Heights(waterCopy)}, far prefab's {Heights(level.water)}");
}

camera.position = new Vector3(0, 2, 37);
Run("camera in the fog", 2);
Print($"DisableParticleDistance: playing {level.fog.GetComponent<ParticleSystem>().isPlaying}; Fog: {Particles()}");
// Keys stay pressed for the next RunFrame only, which clears them at its end.
Host.PressKey(KeyCode.R);
Run("reset key R", 1);
Print($"ResetPosition: camera back at {camera.position}; DisableParticleDistance: playing {level.fog.GetComponent<ParticleSystem>().isPlaying}; Fog: {Particles()}");

Transform spine = level.warrior.transform.Find("Bip01/Spine"), armourSpine = level.warrior.transform.Find("Armour/Bip01/Spine");
spine.localPosition = spine.localPosition + new Vector3(0, 0.1f, 0);
spine.localRotation = Quaternion.Euler(0, 0, 30);
Run("warrior's spine bone moves", 1);
Print($"CopyAnimation: spine at {spine.localPosition} turned {spine.localRotation}, armour spine at {armourSpine.localPosition} turned {armourSpine.localRotation}");

Host.PressKey(KeyCode.C);
Run("toggle key C", 1);
Print($"HideCursor: visible {Cursor.visible}, {Cursor.lockState}");

// The parent setter keeps the sword's world position, so its local position becomes (5, 0.5, 0)
// against the warrior at (20, 0, 20).
level.sword.transform.parent = level.warrior.transform;
Run("sword picked up by the warrior", 2);
Labels();
Host.PressMouseButton(0);
Run("left click", 1);
// Each frame adds 0.02 s. The click frame and these 50 make 51 frames, 1.02 s, and the 60 below
// bring the total to 111 frames, 2.22 s after the click.
Run("1 s later", 50);
Labels();
Run("2.2 s later", 60);
Labels();

Host.PressKey(KeyCode.L);
Run("reset key L", 1);
// A second frame is needed because RunFrame starts only the behaviours that exist when it begins,
// so a scene rebuilt during a frame gets its Start calls here.
Run("level 0 loaded again", 1);
Print($"ResetLevel: {Host.objects.Count} objects, {Count("Floor(Clone)")} tiles, sword label back: {level.sword.GetComponent<LabelTransform>() != null}");

// Runs frames, then prints each line the frames drew or logged once.
static void Run(string title, int frames)
{
    TextWriter console = Console.Out;
    StringWriter drawn = new StringWriter();
    // Output is captured while the frames run, so what GUI.Label, Gizmos and Debug.Log write is
    // collected instead of printed between the titles; Time.time in the title is read after the
    // frames.
    Console.SetOut(drawn);
    for (int i = 0; i < frames; i++)
        Host.RunFrame();
    Console.SetOut(console);
    Console.WriteLine($"-- {title} (time {Time.time:F2} s)");
    // Distinct keeps each line's first occurrence in order, so a label drawn every frame appears
    // once.
    foreach (string line in drawn.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Distinct())
        Print(line);
}

static void Print(string line) => Console.WriteLine("   " + line);

static int Count(string name) => Host.objects.Count(o => o.name == name);

static string Heights(GameObject water) =>
    string.Join(" ", water.GetComponent<MeshFilter>().sharedMesh.vertices.Take(3).Select(v => v.y.ToString("F3")));

// Labels and Particles read the top-level level variable, so they cannot be static like the
// helpers above.
void Labels() => Print($"TestWorldLabels: sword label {level.sword.GetComponent<LabelTransform>() != null}, warrior label {level.warrior.GetComponent<LabelTransform>() != null}");

string Particles()
{
    // GetParticles copies at most the buffer's length, so more than 10 particles would show as 10;
    // Color32 channels print as bytes, from 0 to 255.
    ParticleSystem.Particle[] particles = new ParticleSystem.Particle[10];
    int count = level.fog.GetComponent<ParticleSystem>().GetParticles(particles);
    return $"{count} particles, " + string.Join(", ", particles.Take(count).Select(p => $"{p.position} grey {p.color.r} alpha {p.color.a}"));
}

// Does the engine's part for the stand-in in stubs/: builds each level when it loads, turns
// typed lines into clicks, keys and frames, and prints the scene after each line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// One entry per build index, one word per block; word k becomes a block at x = k, so "Blue
    /// Blue Green" gives blocks at 0, 1 and 2.
    /// </summary>
    static readonly string[] levels = { "Red Red Red Red", "Orange Orange Yellow Yellow", "Blue Blue Green" };

    public static void Main()
    {
        // Must be set before the first LoadScene, which calls this callback directly to build each
        // level.
        SceneManager.sceneLoaded = Build;
        SceneManager.LoadScene("LevelOne");
        string line;
        while (!Application.quit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var frames = 1;
            // A click or key lasts one frame, and an unrecognised line still runs one frame and
            // prints the scene.
            if (words is ["click", var x, var y])
                (Input.mousePosition, Input.buttonDown) = (new Vector3(int.Parse(x), int.Parse(y), 0), true);
            else if (words is ["key", var key])
                Input.key = Enum.Parse<KeyCode>(key);
            else if (words is ["wait", var seconds])
                frames = Math.Max(1, (int)MathF.Round(float.Parse(seconds, CultureInfo.InvariantCulture) / Engine.FrameTime));
            // A wait runs round(seconds / 0.05) frames, at least one: "wait 0.45" gives 9 and
            // "wait 0.01" gives 1. Input is cleared after the first frame, and a Quit stops the
            // wait early.
            for (var i = 0; i < frames && !Application.quit; i++, Input.buttonDown = false, Input.key = null)
                Engine.Frame();
            // Lists rendered objects left to right as material@x,y. The manager has no renderer
            // and the prefabs never join Engine.scene, so neither is printed.
            Console.WriteLine(SceneManager.GetActiveScene().name + ":" + string.Concat(
                from o in Engine.scene let renderer = o.GetComponent<MeshRenderer>() let at = o.transform.position
                where renderer != null orderby at.X select $" {renderer.material.name}@{at.X},{at.Y}"));
        }
    }

    // The manager, its sounds and prefabs set as the Inspector would, and the level's blocks.
    static void Build(Scene scene)
    {
        var manager = new GameObject();
        var script = manager.AddComponent<PuzzleManagerScript>();
        // A GameObject field gets a prefab block, so a field named orangeBlock would give colour
        // Orange. Any other field gets an AudioSource whose name, with "Source" removed, is what
        // Play prints.
        foreach (var field in script.GetType().GetFields())
        {
            var name = field.Name.Replace("Block", "").Replace("Source", "");
            if (field.FieldType == typeof(GameObject))
                field.SetValue(script, Block(char.ToUpper(name[0]) + name[1..]));
            else
            {
                var source = manager.AddComponent<AudioSource>();
                source.name = name;
                field.SetValue(script, source);
            }
        }
        // A new GameObject does not join the scene, so the manager is added here; the blocks join
        // through Instantiate.
        Engine.scene.Add(manager);
        foreach (var (colour, x) in levels[scene.buildIndex].Split(' ').Select((colour, x) => (colour, x)))
            Component.Instantiate(Block(colour), new Vector3(x, 0, 0), Quaternion.identity);
    }

    static GameObject Block(string colour)
    {
        var block = new GameObject { tag = colour };
        block.AddComponent<Collider>();
        var unselected = block.AddComponent<MeshRenderer>().material = new Material { name = colour };
        var script = block.AddComponent<RedBlockScript>();
        // RedBlockScript must keep non-public instance fields with these names, or GetField gives
        // null and SetValue throws.
        foreach (var (field, material) in new[] { ("redUnselected", unselected), ("redSelected", new Material { name = colour + "*" }) })
            typeof(RedBlockScript).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, material);
        return block;
    }
}

/*
 * Registers the three scene names with SceneManager, along with a builder that the frame loop
 * calls by name when a scene loads. The Win and Lose scenes hold only restart and quit listeners.
 * The Game scene gets one prefab per colour, a step prefab with three face anchors and a ground
 * box, a death plane, a board, the player, two enemy prefabs and the level list. Body gives the
 * player and both enemies the same rigidbody, narrow box and Mover, with masks built from the
 * layer numbers defined at the top.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>The host's part: builds the scenes and their assets in code, as the editor's scene and asset files would, with blank placeholder art.</summary>
public static class Scenes
{
    /// <summary>
    /// These are layer numbers; masks are built from them as 1 &lt;&lt; layer, so Ground gives 256,
    /// Death 512 and Enemy 1024.
    /// </summary>
    public const int Ground = 8, Death = 9, Enemy = 10;

    /// <summary>The name of the scene built last.</summary>
    public static string Current;

    public static void Setup()
    {
        // Index 0 is Game, so LoadScene(0) starts the game.
        SceneManager.BuildOrder = new[] { "Game", "Win", "Lose" };
        SceneManager.Build = Build;
    }

    private static void Build(string name)
    {
        Current = name;
        if (name != "Game")
        {
            GameObject listeners = new GameObject(name);
            listeners.AddComponent<RestartListener>();
            listeners.AddComponent<QuitListener>();
            return;
        }

        ColorMap colorMap = new ColorMap();
        // Each SideColor value gets its own prefab object, which stays out of the running scene
        // until it is cloned.
        colorMap.Colors = Enum.GetValues<SideColor>().Select(c => new ColorMapEntry { Color = c, Prefab = new GameObject(c.ToString(), true) }).ToArray();

        GameObject stepPrefab = new GameObject("Step", true);
        Step step = stepPrefab.AddComponent<Step>();
        step.ColorMap = colorMap;
        // Child sets world positions, and the step prefab sits at the origin, so these offsets are
        // also the faces' local offsets: the top is half a unit up, the left face is at -x and the
        // right face is at -z.
        step.Top = Child(stepPrefab, "Top", new Vector3(0f, 0.5f, 0f)).transform;
        step.Left = Child(stepPrefab, "Left", new Vector3(-0.5f, 0f, 0f)).transform;
        step.Right = Child(stepPrefab, "Right", new Vector3(0f, 0f, -0.5f)).transform;
        GameObject box = Child(stepPrefab, "Box", Vector3.zero);
        // The box goes on the Ground layer, which is the layer that Body's GroundLayer mask
        // selects.
        box.layer = Ground;
        box.AddComponent<BoxCollider>();

        GameObject deathPlane = new GameObject("Death Plane") { layer = Death };
        deathPlane.transform.position = new Vector3(0f, -2f, 0f);
        deathPlane.AddComponent<BoxCollider>().size = new Vector3(20f, 1f, 20f);

        Board board = new GameObject("Board").AddComponent<Board>();
        board.StepPrefab = stepPrefab;

        GameObject game = new GameObject("Game");
        game.AddComponent<QuitListener>();
        GameController controller = game.AddComponent<GameController>();
        controller.Board = board;
        // The player is not a prefab, so it is live at once. Its death mask covers both Death and
        // Enemy (512 | 1024 = 1536), while the enemies' masks cover Death only.
        controller.Player = Body("Player", false, 0, 1 << Death | 1 << Enemy).AddComponent<Player>();
        controller.Player.GetComponent<Mover>().CanFlipColors = true;
        controller.SnakeyPrefab = Body("Snakey", true, Enemy, 1 << Death);
        controller.SnakeyPrefab.AddComponent<Snakey>();
        controller.SlimePrefab = Body("Slime", true, Enemy, 1 << Death);
        controller.SlimePrefab.AddComponent<Slime>();
        controller.Levels = new[]
        {
            new Level { TopColors = new[] { SideColor.Blue, SideColor.Yellow }, VictoryColor = SideColor.Yellow },
            new Level { TopColors = new[] { SideColor.Red, SideColor.Yellow }, TopColorsCycle = true, VictoryColor = SideColor.Yellow, MaximumSnakeys = 2 },
        };
    }

    /// <summary>
    /// The parent is set before the position, so the given position is taken as world space and
    /// stored relative to the parent.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, Vector3 position)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.position = position;
        return child;
    }

    /// <summary>
    /// prefab decides whether the body starts outside the running scene; layer is the body's own
    /// layer number, while deathLayer is a mask, not a layer number.
    /// </summary>
    private static GameObject Body(string name, bool prefab, int layer, int deathLayer)
    {
        GameObject body = new GameObject(name, prefab) { layer = layer };
        body.AddComponent<Rigidbody>();
        // The box is one unit tall, so a body standing on a one-unit box comes to rest with its
        // centre (1 + 1) / 2 = 1 unit above the box's centre.
        body.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1f, 0.5f);
        Mover mover = body.AddComponent<Mover>();
        // The mask is 1 << 8 = 256, the layer of every step's box.
        mover.GroundLayer = 1 << Ground;
        mover.DeathLayer = deathLayer;
        return body;
    }
}

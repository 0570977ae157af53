/*
 * Loads scene 0 and shows it, then reads lines until input ends or a quit is requested. A blank
 * line advances with no key, a key name advances with that key, and any other text is reported.
 * Each view lists the scene name, a grid of step colours and the movers' rounded positions.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// The host: reads a key name a line, holds it for one frame, runs the game for 3 seconds and prints a plain text view.
Scenes.Setup();
SceneManager.LoadScene(0);
Run(null);
for (string line; !Application.QuitRequested && (line = Console.ReadLine()) != null;)
{
    line = line.Trim();
    if (line == "") Run(null);
    else if (Enum.GetNames<KeyCode>().Contains(line)) Run(Enum.Parse<KeyCode>(line));
    else Console.WriteLine($"unknown key: {line}");
}

void Run(KeyCode? key)
{
    if (key != null) Input.Held.Add(key.Value);
    Application.RunFrame();
    Input.Held.Clear();
    for (int frame = 0; frame < 150 && !Application.QuitRequested; frame++) Application.RunFrame();
    if (Application.QuitRequested) return;

    Console.WriteLine($"-- {Scenes.Current}");
    Step[] steps = UnityEngine.Object.FindObjectsOfType<Step>();
    // Rows go from z 2 down to -2, and columns from x -2 to 2; each cell is a step's colour number
    // or a dot.
    for (int z = 2; steps.Length > 0 && z >= -2; z--)
    {
        Console.WriteLine(string.Join(" ", Enumerable.Range(-2, 5).Select(x =>
            steps.Where(s => Rounded(s.transform).x == x && Rounded(s.transform).z == z).Select(s => ((int)s.Color).ToString()).FirstOrDefault() ?? ".")));
    }
    foreach (Component mover in UnityEngine.Object.FindObjectsOfType<Mover>())
    {
        Vector3 p = Rounded(mover.transform);
        Console.WriteLine($"{mover.gameObject.name}: x {p.x}, y {p.y}, z {p.z}");
    }
}

// Adding 0f turns a rounded -0 into 0, so a position never prints as -0.
static Vector3 Rounded(Transform t) => new Vector3(MathF.Round(t.position.x) + 0f, MathF.Round(t.position.y) + 0f, MathF.Round(t.position.z) + 0f);

// The engine's part of the game on the Unity stand-in: loads scene 0 and runs it on typed commands, one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

Scene.Load();
string line;
// Reading stops at the end of input, or once Application.Quit has set quitRequested, which is
// checked before each new line is read.
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    // A first word that parses as an invariant-culture number, such as 2.5, plays that long with
    // the other words held as inputs; any other first word prints the help line.
    if (words[0] == "look")
    {
        foreach (var shown in Engine.objects.Where(o => o.transform.parent == null && o.activeSelf))
            Console.WriteLine(Describe(shown));
    }
    else if (float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
        Scene.Hold(seconds, words.Skip(1).ToArray());
    else
        Console.WriteLine("Commands: <seconds> [NAME[=VALUE] ...] to play with inputs held, look to see the scene");
}

// Describes one object and its direct children, for example "Canvas at (0, 0) sprite Canvas, 9 of
// 9 children shown" for the canvas as Scene builds it; a null sprite or empty text is left out.
static string Describe(GameObject shown)
{
    var p = shown.transform.position;
    var sprite = shown.GetComponent<SpriteRenderer>()?.sprite;
    var text = shown.GetComponent<TextMesh>()?.text;
    var children = shown.transform.Cast<Transform>().ToList();
    return $"{shown.name} at ({p.x:0.##}, {p.y:0.##})"
        + (sprite != null ? " sprite " + sprite.name : string.Empty)
        + (string.IsNullOrEmpty(text) ? string.Empty : $" text \"{text}\"")
        + (children.Count > 0 ? $", {children.Count(c => c.gameObject.activeSelf)} of {children.Count} children shown" : string.Empty);
}

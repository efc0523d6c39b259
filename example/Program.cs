// The start: does the engine's part for the game's first scene. Registers the scenes, loads "Levels Scene", runs
// frames, then takes one tap a line from standard input (a button's GameObject name, "name#n" for the n-th of a
// repeated name, or a key such as Escape) and prints the text screen after each. End of input or a quit ends it.
using System;
using UnityEngine;

MenuScenes.Register();
GameLoop.LoadFirstScene("Levels Scene");
GameLoop.Seconds(2);
Console.Write(GameLoop.Screen());
string line;
while (!GameLoop.quit && (line = Console.ReadLine()) != null)
{
    line = line.Trim();
    if (line.Length == 0) continue;
    Console.WriteLine("> " + line);
    if (GameLoop.Press(line)) { }
    else if (Enum.TryParse(line, true, out KeyCode key) && Enum.IsDefined(key)) Input.Press(key);
    else Console.WriteLine("Nothing named '" + line + "' can be pressed now.");
    GameLoop.Seconds(2);
    if (!GameLoop.quit) Console.Write(GameLoop.Screen());
}

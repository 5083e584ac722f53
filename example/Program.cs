// The start: plays the game's scene on commands typed on standard input, one a line (see README.md).
using System;
using UnityEngine;

Game.Start("PlayerPrefs.txt");
while (!PlayerLoop.quit && Console.ReadLine() is string line)
{
    Console.WriteLine("> " + line);
    Game.Run(line);
}

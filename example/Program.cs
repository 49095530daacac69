// The start: plays the level given as the first argument, one command a line from standard input.
using System;

Scene scene = new Scene(int.Parse(args[0]));
Console.WriteLine(scene.Status());
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine(scene.Do(line) ? scene.Status() : "unknown: " + line);
}

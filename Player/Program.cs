using System;

// Starts the game and reads commands, one a line, from standard input (see README.md).
var host = new GameHost();
host.Start();
Console.Write(host.Run("show"));
string line;
while (!host.Quitted && (line = Console.ReadLine()) != null)
{
    Console.Write(host.Run(line));
    if (line.Trim() == "quit")
        break;
}

// The start: dotnet run --project example [-- low], then one command a line on standard input.
using System;

Scenes.Start(args.Length > 0 && args[0] == "low");
string line;
while (!Scenes.Stopped && (line = Console.ReadLine()) != null)
{
    Console.Write(Scenes.Do(line));
}

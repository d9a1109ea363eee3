// The start: `dotnet run --project example [-- SEED]`, then one step a line on standard input.
using System;
using System.Globalization;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scene scene = Scene.Build(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
string line;
while ((line = Console.ReadLine()) != null)
{
    scene.Step(line);
    Console.Write(scene.Report());
}

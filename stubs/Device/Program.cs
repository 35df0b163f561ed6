// The stand-in Android device for this app: starts the app's launcher activity, then reads one
// action a line from standard input and prints the screen once the app is idle (StandIn.Geraet).
// The data folder (the app's $HOME with its SQLite file, private files, pictures) comes from
// --data DIR, else DEVICE_DATA, else ./device-data, and lasts from one start to the next.
using System;
using StandIn;

string datenordner = Environment.GetEnvironmentVariable("DEVICE_DATA") ?? "device-data";
int i = Array.IndexOf(args, "--data");
if (i >= 0 && i + 1 < args.Length) datenordner = args[i + 1];

var geraet = new Geraet(datenordner);
Console.Write(geraet.Starte(typeof(App_Android.Resource).Assembly));
string zeile;
while ((zeile = Console.ReadLine()) != null)
{
    if (zeile.Trim().Length == 0 || zeile.TrimStart().StartsWith("#")) continue;
    Console.WriteLine();
    Console.WriteLine("> " + zeile.Trim());
    Console.Write(geraet.Aktion(zeile));
}

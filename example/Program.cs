// The console host: plays the game from its first scene, one typed command a line.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        var session = new Session(args.Length > 0 ? args[0] : null, Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null && session.Execute(line))
        {
        }
    }
}

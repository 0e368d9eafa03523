using System;

/// <summary>
/// Plays Unity's part: loads the Init scene (or the scene named second), then reads the player's
/// commands from standard input, one a line. An optional first argument seeds Random.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Start(args.Length > 0 ? int.Parse(args[0]) : (int?)null, args.Length > 1 ? args[1] : "Init");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Commands.Run(line);
        }
    }
}

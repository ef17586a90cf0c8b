using System;

/// <summary>
/// The start of every game: `dotnet run --project player -- GAME` (a game's class name, or
/// `Chapter N`), then commands on standard input, one a line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string game = string.Join(" ", args);
        if (!Scenes.Has(game))
        {
            Console.WriteLine("games: " + string.Join(", ", Scenes.Names) + ", Chapter N (1 to " + Scenes.chapters + ")");
            return 2;
        }
        Runner runner = Runner.Start(game, Console.Out);
        string line;
        while (!runner.Ended && (line = Console.ReadLine()) != null)
        {
            runner.Do(line);
        }
        return 0;
    }
}

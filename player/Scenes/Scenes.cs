using System.Linq;
using System.Reflection;

/// <summary>
/// One builder a game, named as the game's class (Scenes/*.cs); `Chapter N` opens the chapter
/// screen on chapter N.
/// </summary>
public static partial class Scenes
{
    static MethodInfo[] Builders
    {
        get
        {
            return typeof(Scenes).GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
                .Where(m => m.ReturnType == typeof(void) && m.GetParameters().Length == 0).ToArray();
        }
    }

    public static string[] Names
    {
        get { return Builders.Select(m => m.Name).ToArray(); }
    }

    public static bool Has(string game)
    {
        return Names.Contains(game) || (game.StartsWith("Chapter ") && int.TryParse(game.Substring(8), out int n) && n > 0 && n <= chapters);
    }

    public static void Build(string game)
    {
        Scene.Clear();
        if (game.StartsWith("Chapter "))
        {
            Chapter(int.Parse(game.Substring(8)));
        }
        else
        {
            Builders.First(m => m.Name == game).Invoke(null, null);
        }
        Scene.Activate();
    }
}

using Verse;
using Xunit;

// The game is static state: the tests run one at a time on one start-up.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game stand-in once, on the folders the example loads, and reads what a drawing pass prints.</summary>
static class Host
{
    static Host()
    {
        var root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs")))
        {
            root = Path.GetDirectoryName(root);
        }
        string[] folders = ["stubs/Core", "stubs/HugsLib", "001_ObrevexNoDirt", "002_ObrevexNoTutorialButton",
            "stubs/MoreFactionInteraction", "003_ObrevexQuestTab"];
        Startup.Run(Directory.CreateTempSubdirectory().FullName, folders.Select(f => Path.Combine(root, f)).ToArray());
    }

    public static void Start() { }

    public static string[] Draw(Action draw)
    {
        var output = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            draw();
        }
        finally
        {
            Console.SetOut(output);
        }
        return writer.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    }
}

// The start: builds the scene with the chosen character (1 unless given), then reads commands, one a line, and
// prints a status line after each. An error in a command is printed, as Unity's console logs it, and play goes on.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        var characterId = 1;
        if (args.Length > 0 && (!int.TryParse(args[0], out characterId) || characterId < 1 || characterId > 31))
        {
            Console.WriteLine("usage: dotnet run --project example -- [character id, 1 to 31]");
            return 2;
        }

        var scene = GameScene.Build(characterId);
        Console.WriteLine(scene.Status());

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                scene.Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
            Console.WriteLine(scene.Status());
        }
        return 0;
    }
}

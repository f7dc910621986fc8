using System;
using System.IO;

namespace Player
{
    /// <summary>
    /// dotnet run --project player -- [--save FILE] [--no-ads] [--seed N] [COMMAND-FILE]
    /// Reads commands one a line (from the file, or standard input) and prints each with what it
    /// printed. The save file is "game.save" in the working directory unless --save names one.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string save = "game.save", file = null;
            bool ads = true;
            int? seed = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--save": save = args[++i]; break;
                    case "--no-ads": ads = false; break;
                    case "--seed": seed = int.Parse(args[++i]); break;
                    default: file = args[i]; break;
                }
            }
            var session = new Session(save, ads, seed);
            foreach (var line in session.Drain()) Console.WriteLine(line);
            var input = file == null ? Console.In : new StreamReader(file);
            string command;
            while (!session.HasQuit && (command = input.ReadLine()) != null)
            {
                if (command.Trim().Length == 0 || command.TrimStart().StartsWith("#")) continue;
                Console.WriteLine("> " + command.Trim());
                foreach (var line in session.Exec(command)) Console.WriteLine(line);
            }
            if (!session.HasQuit)
            {
                session.Quit();
                foreach (var line in session.Drain()) Console.WriteLine(line);
            }
            return 0;
        }
    }
}

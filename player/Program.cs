using System;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The start: boots the engine stand-in on the first scene and runs the typed commands read
    /// from standard input, one a line, until quit, Application.Quit or the end of input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host.Boot(args.Length > 0 ? args[0] : "Boot");
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!Host.Execute(line))
                    break;
            }
            return 0;
        }
    }
}

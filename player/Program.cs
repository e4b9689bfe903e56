using System;

namespace Player
{
    /// <summary>
    /// The start: boots the engine stand-in on the first scene and runs the typed commands read
    /// from standard input, one a line, until quit, Application.Quit or the end of input.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.Boot(args.Length > 0 ? args[0] : "Boot");
            string line;
            while ((line = Console.ReadLine()) != null && Host.Execute(line))
            {
            }
        }
    }
}

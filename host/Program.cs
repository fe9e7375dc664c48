using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        /// <summary>Starts the game and reads commands, one a line, from standard input.</summary>
        public static int Main(string[] args)
        {
            string prefs = args.Length > 1 && args[0] == "--prefs" ? args[1] : Path.Combine(Directory.GetCurrentDirectory(), "progress.prefs");
            Session session = new Session(prefs);
            Console.WriteLine("Started. Type commands (help lists them); try: wait 4, show");
            string line;
            while (!session.Ended && (line = Console.ReadLine()) != null)
            {
                string output = session.Execute(line);
                if (output != "") Console.WriteLine(output);
            }
            return 0;
        }
    }
}

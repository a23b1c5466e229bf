// The start: `dotnet run --project player -- [commands-file]` starts the program and runs the commands (see README).
using System;
using System.IO;

namespace UnityHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host.Start();
            using (TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In)
                Host.Run(input);
            if (UnityEngine.Loop.errors > 0) Console.WriteLine("[player] " + UnityEngine.Loop.errors + " errors logged");
            return Host.failures == 0 ? 0 : 1;
        }
    }
}

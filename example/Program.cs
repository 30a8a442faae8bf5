// The example: builds one scene as Unity would load it, then runs the commands given
// (or those read from standard input) the way Unity, NGUI or the phone app would send them.
using System;
using System.Collections.Generic;
using System.IO;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0 || !Scenes.Names.Contains(args[0]))
            {
                Console.Error.WriteLine("usage: SCENE [COMMAND ...]; scenes: " + string.Join(", ", Scenes.Names));
                return 2;
            }
            Host host = Host.Load(args[0]);
            if (args.Length > 1)
            {
                host.Run(new List<string>(args).GetRange(1, args.Length - 1));
            }
            else
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    host.Run(line);
                }
            }
            return 0;
        }
    }
}

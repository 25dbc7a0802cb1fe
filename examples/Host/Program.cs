// The host's part, and no more: the larger program that loads these parts can't be had,
// so this console example creates the project's real classes and runs each job from a typed command.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Host
{
    static partial class Program
    {
        static readonly Dictionary<string, Func<string[], int>> Commands = new Dictionary<string, Func<string[], int>>();

        static partial void Register001();
        static partial void Register002();
        static partial void Register003();
        static partial void Register004();
        static partial void Register005();
        static partial void Register006();
        static partial void Register007();
        static partial void Register008();
        static partial void Register009();

        static int Main(string[] args)
        {
            Register001(); Register002(); Register003(); Register004(); Register005();
            Register006(); Register007(); Register008(); Register009();
            if (args.Length == 0 || !Commands.TryGetValue(args[0], out var command))
            {
                Console.WriteLine("usage: Host <command> [args]\ncommands: " + string.Join(" ", Commands.Keys.OrderBy(k => k)));
                return 1;
            }
            return command(args.Skip(1).ToArray());
        }
    }
}

// Stands in for the Torrorix ("Nj") document program, which the module starts to make a new Torrorix
// document (IOpenNewNjDokumentProgramTask). It says what it stands in for and what it was asked.
using System;
using System.Linq;

namespace NjProgram
{
    public static class Program
    {
        /// <summary>
        /// NjProgram.exe &lt;program&gt; &lt;document type&gt; /client:… /user:… /folder:… /source:…
        /// [/fiscalyear:…] [/file:…]
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: NjProgram.exe <program> <document type> /client:<id> /user:<id> /folder:<path> /source:<name> [/fiscalyear:<id>] [/file:<name>]");
                return 1;
            }

            Console.WriteLine("Stand-in for the Torrorix document program: program " + args[0] + ", new " + args[1] + " document");
            foreach (var option in args.Skip(2).Where(x => x.StartsWith("/") && x.Contains(':')))
            {
                var colon = option.IndexOf(':');
                Console.WriteLine("  " + option.Substring(1, colon - 1) + ": " + option.Substring(colon + 1));
            }

            return 0;
        }
    }
}

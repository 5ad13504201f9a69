// Stands in for the "professional template" web service: the command line that starts ProfessionalLinkServer.
using System;
using System.Threading;

namespace ProfessionalLinkService
{
    public static class Program
    {
        /// <summary>
        /// ProfessionalLinkService.exe &lt;port&gt; &lt;templateFolder&gt;: serves until the process is stopped.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: mono ProfessionalLinkService.exe <port> <templateFolder>");
                return 1;
            }
            var address = new ProfessionalLinkServer(args[1]).Start(int.Parse(args[0]));
            Console.WriteLine("Serving the templates in " + args[1] + " on " + address);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}

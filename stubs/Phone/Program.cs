// Stands in for the Android launcher and the user: starts the app on the phone stand-in, then reads
// commands from standard input, one a line, and prints what happened and the screen after each.
// dotnet run --project stubs/Phone -- --server http://127.0.0.1:5080 [--settings FILE]
using System;
using System.Text;

namespace Solmedex.Droid
{
    static class Program
    {
        static int Main(string[] args)
        {
            string server = null, settings = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--server")
                    server = args[i + 1];
                else if (args[i] == "--settings")
                    settings = args[i + 1];
            }
            if (server == null)
            {
                Console.Error.WriteLine("usage: Phone --server URL [--settings FILE]");
                return 2;
            }
            Console.OutputEncoding = Encoding.UTF8;
            using (var phone = Phone.Start(server, settings))
            {
                Console.Write(phone.Output);
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    if (line.Trim().Length == 0)
                        continue;
                    Console.WriteLine();
                    Console.WriteLine("> " + line.Trim());
                    Console.Write(phone.Do(line));
                }
            }
            return 0;
        }
    }
}

/*
 * Parses a map or unmap command line, hands it to NetworkFileSystem and turns a Win32Exception
 * into the message, its native error code and exit code -1. A malformed command line prints the
 * usage text and also exits with -1.
 */
using System;
using System.ComponentModel;
using ScanFile.Win32;

namespace ScanFile
{
    class Program
    {
        static void Main(string[] args)
        {
            // map needs a local and a remote name, with an optional user name and then password,
            // so it takes 3 to 5 arguments in all.
            bool map = args.Length >= 3 && args.Length <= 5 && args[0] == "map";
            bool unmap = (args.Length == 2 || (args.Length == 3 && args[2] == "force")) && args[0] == "unmap";
            if (!map && !unmap)
            {
                Console.WriteLine("Useage ScanFile map <LOCAL_NAME> <REMOTE_NAME> [<USER_NAME> [<PASSWORD>]] | unmap <NAME> [force]");
                Environment.Exit(-1);
            }
            try
            {
                if (map)
                {
                    NetworkFileSystem.Map(args[1], args[2], args.Length > 3 ? args[3] : null, args.Length > 4 ? args[4] : null);
                }
                else
                {
                    // The check above allows a third argument only when it is "force", so the
                    // argument count alone gives the force flag.
                    NetworkFileSystem.Unmap(args[1], args.Length == 3);
                }
                Environment.ExitCode = 0;
            }
            catch (Win32Exception ex)
            {
                Console.WriteLine("{0} (error {1})", ex.Message, ex.NativeErrorCode);
                Environment.ExitCode = -1;
            }
        }
    }
}

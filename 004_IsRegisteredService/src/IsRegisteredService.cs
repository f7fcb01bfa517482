namespace IsRegisteredService
{
    using System;
    using System.Management;

    
    /// <summary>
    /// This is a simple utility that does can take as arguments either a service name, a service name and account name or a service name, account name and start mode and then check via WMI to see if there is a serivce registered by that name, and depending on the command line parameters told to either use the service name, the account name or the start mode as well. The program then examines the count of the instances and compares it to 0 returning the result as the exit code of the utility(0=Success, -1=Failure).
    /// </summary>
    class IsRegisteredService
    {
        /// <summary>
        /// This function is the main entry point of this utility and never has to be called by anything outside of the exectuion of this executable by CLR.
        /// </summary>
        /// <param name="args">An array which represents the arguments passed to the program on the commandline.</param>
        static void Main(string[] args)
        {

            String queryString=null;

            // Each extra argument adds one more filter, in the fixed order name, account, start
            // mode, started.
            if (args.Length == 1)
            {
                queryString = @"SELECT * FROM Win32_Service where Name = '{0}'";
                queryString = String.Format(queryString, EscapeWql(args[0]));
            }
            else if (args.Length == 2)
            {
                queryString = @"SELECT * FROM Win32_Service where Name = '{0}' and StartName = '{1}'";
                queryString = String.Format(queryString, EscapeWql(args[0]), EscapeWql(args[1]));
            }
            else if (args.Length == 3)
            {
                queryString = @"SELECT * FROM Win32_Service where Name = '{0}' and StartName = '{1}' and StartMode = '{2}'";
                queryString = String.Format(queryString, EscapeWql(args[0]), EscapeWql(args[1]), EscapeWql(args[2]));
            }
            else if (args.Length == 4)
            {
                bool started;
                // The flag is parsed rather than passed through so only a real boolean reaches the
                // unquoted Started clause; "True" and "false" both parse, anything else exits with
                // -1 and no usage text.
                if (!bool.TryParse(args[3], out started))
                {
                    // Environment.Exit ends the process here, so queryString is never left null
                    // when the search runs.
                    Environment.Exit(-1);
                }
                queryString = @"SELECT * FROM Win32_Service where Name = '{0}' and StartName = '{1}' and StartMode = '{2}' and Started = {3}";
                // Started is a boolean property, so it is compared to TRUE or FALSE without
                // quotes, unlike the string properties above.
                queryString = String.Format(queryString, EscapeWql(args[0]), EscapeWql(args[1]), EscapeWql(args[2]), started ? "TRUE" : "FALSE");
            }
            else
            {
                Console.WriteLine("Useage IsRegisteredService <SERVICE_NAME> [<ACCOUNT_NAME> [<START_MODE(Boot|System|Auto|Manual|Disabled)> [<STARTED(TRUE|FALSE)>]]]");
                Environment.Exit(-1);
            }

            try 
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", queryString); 
            
                // Set before the query runs so that any failure path other than
                // ManagementException, or a Count that throws, still leaves a failing exit code.
                Environment.ExitCode = -1;
                ManagementObjectCollection results = searcher.Get();
                // Any positive count is success; the names are not checked for uniqueness.
                if (results.Count > 0)
                {
                    Environment.ExitCode = 0;
                }
                else
                {
                    Environment.ExitCode = -1;
                }
            }
            catch (ManagementException)
            {
                Environment.ExitCode = -1;
            }
        }

        /// <summary>
        /// Escapes a value for use inside a quoted WQL string literal.
        /// </summary>
        /// <param name="value">The value to escape.</param>
        /// <returns>The escaped value.</returns>
        static string EscapeWql(string value)
        {
            if (value == null)
            {
                return null;
            }
            // Backslash must be doubled before quotes are escaped; reversing the order would
            // double the backslash added for each quote, e.g. O'Brien would become O\\'Brien and
            // end the literal early.
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}

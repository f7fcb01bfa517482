/*
 * Asks WMI whether a user account with the name given as the first argument exists, and reports
 * the answer only through the process exit code: 0 if found, -1 if not found, if the query fails,
 * or if no name is given.
 */
using System;
using System.Management;

namespace CheckLVUser
{
    class CheckLVUser
    {
        static void Main(string[] args)
        {
            if(args.Length == 0)
            {
                Console.WriteLine("Useage CheckAccount <ACCOUNT_NAME>");
                // Exits before args[0] is read.
                Environment.Exit(-1);
            }
            string StringForSQL = @"SELECT * FROM Win32_UserAccount where Name = '{0}'";
            // Backslashes are doubled before quotes are escaped, so the added escapes are not
            // doubled; O'Brien becomes O\'Brien inside the WQL literal.
            StringForSQL = string.Format(StringForSQL, args[0].Replace(@"\", @"\\").Replace("'", @"\'"));
            try
            {
                ManagementObjectSearcher MyMO_Searcher = new ManagementObjectSearcher(@"root\CIMV2", StringForSQL);
                ManagementObjectCollection MyMO_Collection = MyMO_Searcher.Get();
                if(MyMO_Collection.Count > 0)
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
              // A WMI query failure gives the same exit code as a missing account.
              Environment.ExitCode = -1;
          }
        }
    }
}

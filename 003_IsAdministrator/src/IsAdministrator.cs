/*
 * Reports through the process exit code whether a given account belongs to this machine's local
 * Administrators group, using a WMI query. The exit code is 0 when a member's name matches,
 * ignoring case, and -1 otherwise, on WMI errors, or when no argument is given.
 */
using System;
using System.Management;

namespace IsAdministrator {
    internal class IsAdministrator {
        private static void Main(string[] args) {
            if (args.Length == 0) {
                Console.WriteLine("Useage IsRegisteredService <ACCOUNT_NAME>");
                Environment.Exit(-1);
            }
            String arg = args[0].ToUpper();
            try {
                    String query = "SELECT * FROM Win32_GroupUser where GroupComponent = 'Win32_Group.Domain=\"{0}\",Name=\"Administrators\"'";
                    // The machine name fills the group's domain, so only the local group is
                    // searched.
                    query = String.Format(query, System.Environment.MachineName);
                    ManagementObjectSearcher objectSearcher = new ManagementObjectSearcher(@"root\CIMV2", query);
                    // Preset to failure so that finding no matching member leaves -1.
                    Environment.ExitCode = -1;
                    foreach (ManagementObject managementObject in objectSearcher.Get()) {
                        // PartComponent is a WMI object path to the member, which is opened to
                        // read its Name.
                        ManagementObject user = new ManagementObject(managementObject["PartComponent"].ToString());
                        if (user["Name"].ToString().ToUpper().Equals(arg)) {
                            Environment.ExitCode = 0;
                            break;
                        }
                    }
            } catch (ManagementException) {
                  Environment.ExitCode = -1;
            }
        }
    }
}

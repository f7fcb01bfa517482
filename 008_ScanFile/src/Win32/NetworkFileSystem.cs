using System;
using System.ComponentModel;
using System.Net.Sockets;


namespace ScanFile.Win32
{
    /// <summary>
    /// Maps and unmaps drive letters through mpr.dll; every nonzero Win32 return code becomes a
    /// Win32Exception carrying that code.
    /// </summary>
    class NetworkFileSystem
    {

        // Win32 API: https://docs.microsoft.com/en-us/windows/desktop/api/winnetwk/nf-winnetwk-wnetaddconnection3

        /**
         * Map a Network Drive
         * 
         * */
        public static void Map(string localName, string remoteName, string userName, string password)
        {
            // Scope, display type and usage stay at their zero defaults; only the type, local name
            // and remote name are set.
            UnsafeNativeMethods.NetworkResource nr = new UnsafeNativeMethods.NetworkResource();
            nr.dwType = UnsafeNativeMethods.NetworkResourceType.Disk; //Disk drive
            nr.lpLocalName = localName; // Drive letter
            nr.lpRemoteName = remoteName; // Actual shared path
            // Zero flags mean None, so the mapping is not saved to the user profile.
            UnsafeNativeMethods.ConnectFlags cf = UnsafeNativeMethods.ConnectFlags.None;

            // Password comes before user name, matching the native parameter order.
            int ret = UnsafeNativeMethods.WNetAddConnection3(IntPtr.Zero, nr, password, userName, cf);

            if (ret != 0)
            {
                // e.g. ERROR_ALREADY_ASSIGNED (Drive letter is already in use.)
                throw new Win32Exception(ret);
            }

        } // End of Map






        /**
         * Unmap a share.
         *
         * */
        public static void Unmap(string name, bool force)
        {
            UnsafeNativeMethods.ConnectFlags cf = UnsafeNativeMethods.ConnectFlags.None;
            // When force is false, the call may fail if files on the connection are still open.
            int ret = UnsafeNativeMethods.WNetCancelConnection2(name, cf, force);
            if (ret != 0)
            {
                throw new Win32Exception(ret);
            }
        } // endo of Unmap




    }// end of class NetworkFileSystem
} // end of namespace ScanFile.Win32

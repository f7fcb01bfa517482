/*
 * Declares the mpr library calls that add and cancel a network connection, together with the
 * structure and enums they take. NetworkFileSystem fills a NetworkResource and passes it to
 * WNetAddConnection3, and passes a name to WNetCancelConnection2. Both calls return an int, where
 * 0 means success and any other value is turned into a Win32Exception by the caller.
 */
using System;
using System.Runtime.InteropServices;


namespace ScanFile.Win32
{
    class UnsafeNativeMethods
    {

        /// <summary>
        /// Sequential layout makes the fields go to native memory in the order they are declared
        /// here, so reordering them would corrupt the structure. It is passed as a pointer through
        /// LPStruct, and any field left unset goes as 0 or null.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class NetworkResource
        {
            public NetworkResourceScope dwScope;
            public NetworkResourceType dwType;
            public NetworkResourceDisplayType dwDisplayType;
            public NetworkResourceUsage dwUsage;
            public String lpLocalName;
            public String lpRemoteName;
            public String lpComment;
            public String lpProvider;
        }
        /// <summary>
        /// cancel an existing network connection via WNetCancelConnection2
        /// </summary>
        [DllImport("mpr")]
        public static extern int WNetCancelConnection2(string lpName, ConnectFlags dwFlags, bool fForce);

        /// <summary>
        /// try to connect to network via WNetAddConnection3
        /// </summary>
        [DllImport("mpr")]
        public static extern int WNetAddConnection3(IntPtr hwndOwner, [In, MarshalAs(UnmanagedType.LPStruct)] NetworkResource lpNetResource, string lpPassword, string lpUserName, ConnectFlags dwFlags);

        // https://docs.microsoft.com/en-us/windows/desktop/api/winnetwk/nf-winnetwk-wnetaddconnection3


        public enum ConnectFlags
        {
            /// <summary>
            /// The values are single bits and can be combined with OR, for example UpdateProfile |
            /// Temporary gives 0x5.
            /// </summary>
            None = 0,
            UpdateProfile = 0x00000001,
            UpdateRecent = 0x00000002,
            Temporary = 0x00000004,
            Interactive = 0x00000008,
            Prompt = 0x00000010,
            NeedDrive = 0x00000020,
            RefCount = 0x00000040,
            Redirect = 0x00000080,
            LocalDrive = 0x00000100,
            CurrentMedia = 0x00000200,
            Deferred = 0x00000400,
            CommandLine = 0x00000800,
            SaveCredentials = 0x00001000,
            ResetCredentials = 0x00002000
        }

        // Win32 API: NETRESOURCEA structure
        // https://docs.microsoft.com/en-us/windows/desktop/api/winnetwk/ns-winnetwk-netresourcea
        public enum NetworkResourceDisplayType
        {
            Generic = 0x0,
            Domain = 0x01,
            Server = 0x00000002,
            Share = 0x00000003,
            File = 0x00000004,
            Group = 0x00000005
        }


        public enum NetworkResourceScope
        {
            /// <summary>
            /// Only the first member is numbered, so GlobalNet takes 2 and Remembered takes 3.
            /// </summary>
            Connected = 1,
            GlobalNet,
            Remembered
        }

        public enum NetworkResourceType
        {
            Any = 0,
            Disk = 1,
            Print = 2
        }
        [Flags]
        public enum NetworkResourceUsage
        {
            Connectable = 0x00000001,
            Container = 0x00000002,
            NoLocalDevice = 0x00000004,
            Sibling = 0x00000008,
            Attached = 0x00000010,
            /// <summary>
            /// ORing the five bits 0x1, 0x2, 0x4, 0x8 and 0x10 gives 0x1F, which is 31.
            /// </summary>
            All = (Connectable | Container | NoLocalDevice | Sibling | Attached)
        }

        
    }// end of UnsafeNativeMethods
}// end of namespace ScanFile.Win32

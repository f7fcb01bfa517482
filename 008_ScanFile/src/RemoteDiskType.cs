#define showConciseStatusMessage


using System.Management;
using System.Net.NetworkInformation;
using System.Resources;


namespace ScanFile
{
    /// <summary>
    /// drive types, following the DriveType values of the Win32_LogicalDisk class
    /// </summary>
    public enum RemoteDiskType

    {
        /// <summary>
        /// The type of the drive cannot be determined.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// No root directory
        /// </summary>
        NoRootDirectory = 1,

        /// <summary>
        /// Removable disk
        /// </summary>
        Removable = 2,

        /// <summary>
        /// Local disk
        /// </summary>
        Local = 3,

        /// <summary>
        /// Network drive
        /// </summary>
        Network = 4,

        /// <summary>
        /// Compact disk
        /// </summary>
        Optical = 5,

        /// <summary>
        /// RAM disk
        /// </summary>
        RamDisk = 6

    }// end of RemoteDiskType

}// end of ScanFile

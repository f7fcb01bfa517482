using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The program's own native records, of the 32-bit sizes that the offsets in Module1 read.
[StructLayout(LayoutKind.Sequential, Size = 24)] [NativeCppClass] internal struct tagPERFALERTSTRUCT { }
[StructLayout(LayoutKind.Sequential, Size = 24)] [NativeCppClass] internal struct tagALERTSTRUCT { }
[StructLayout(LayoutKind.Sequential, Size = 16)] [NativeCppClass] internal struct tagDISKSTRUCT { }
[StructLayout(LayoutKind.Sequential, Size = 12)] [NativeCppClass] internal struct tagNICSTRUCT { }
// A reading: its CTime at 0, its value (a float) at 8.
[StructLayout(LayoutKind.Sequential, Size = 12)] [NativeCppClass] internal struct STAT_ITEM { }
[StructLayout(LayoutKind.Sequential, Size = 12)] [NativeCppClass] internal struct DISK_STAT_ITEM { }
[StructLayout(LayoutKind.Sequential, Size = 12)] [NativeCppClass] internal struct NIC_STAT_ITEM { }
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct ALERT_TYPE
{
    internal enum _ENUM { }
}
// Its message string at 4 and its detail string at 28.
[StructLayout(LayoutKind.Sequential, Size = 52)] [NativeCppClass] internal struct LV_Exception { }
[StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct PerformanceAlertChecker { }
[StructLayout(LayoutKind.Sequential, Size = 176)] [NativeCppClass] internal struct CLV_PerformanceModuleApp { }

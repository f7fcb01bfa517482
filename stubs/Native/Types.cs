// Stand-ins for the STL, MFC and ATL types that the 32-bit native code uses, declared as the compiler
// declares native classes: opaque records of the native size, read and written by offset.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct _Container_base0 { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct _Zero_then_variadic_args_t { }
}

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct CTime { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct CTimeSpan { }
    // CString: one pointer to its chars.
    [StructLayout(LayoutKind.Sequential, Size = 4)] [NativeCppClass] internal struct CString { }
}

namespace aa { [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct __clr_placement_new_t { } }
namespace r { [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct __clr_placement_new_t { } }
namespace ab { [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct __clr_placement_new_t { } }
namespace z { [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct __clr_placement_new_t { } }
namespace m { [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct __clr_placement_new_t { } }
namespace u { [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct __clr_placement_new_t { } }

// vector<STAT_ITEM> (first, last, end at 0, 4, 8), its storage, allocator, iterators and a (size, vector*) pair.
[StructLayout(LayoutKind.Sequential, Size = 12)] [NativeCppClass] internal struct StatQueue { }
[StructLayout(LayoutKind.Sequential, Size = 12)] [NativeCppClass] internal struct StatVectorData { }
[StructLayout(LayoutKind.Sequential, Size = 12)] [NativeCppClass] internal struct StatStorage { }
[StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct StatAllocator { }
[StructLayout(LayoutKind.Sequential, Size = 4)] [NativeCppClass] internal struct StatPosition { }
[StructLayout(LayoutKind.Sequential, Size = 4)] [NativeCppClass] internal struct StatIterator { }
[StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct StatSizePair { }

// map<uint, tagALERTSTRUCT> and list<tagALERTSTRUCT*>: the containers (head node, size), nodes, allocators,
// iterators, node holders (allocator, node) and pairs (key at 0, record at 4).
[StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct AlertMap { }
[StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct AlertList { }
[StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct AlertListAlloc { }
// A map node: left 0, parent 4, right 8, colour 12, is-nil 13, pair 16.
[StructLayout(LayoutKind.Sequential, Size = 44)] [NativeCppClass] internal struct AlertMapNode { }
[StructLayout(LayoutKind.Sequential, Size = 44)] [NativeCppClass] internal struct AlertTreeNode { }
[StructLayout(LayoutKind.Sequential, Size = 44)] [NativeCppClass] internal struct AlertNode { }
[StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct AlertMapNodeAllocator { }
[StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct AlertListAllocator { }
[StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct PerfAlertAllocator { }
[StructLayout(LayoutKind.Sequential, Size = 4)] [NativeCppClass] internal struct AlertMapIterator { }
[StructLayout(LayoutKind.Sequential, Size = 4)] [NativeCppClass] internal struct AlertListIterator { }
[StructLayout(LayoutKind.Sequential, Size = 4)] [NativeCppClass] internal struct AlertTreeIterator { }
[StructLayout(LayoutKind.Sequential, Size = 4)] [NativeCppClass] internal struct AlertConstIterator { }
[StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct AlertInsertResult { }
[StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct AlertMapNodeHolder { }
[StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct AlertListNodeHolder { }
[StructLayout(LayoutKind.Sequential, Size = 28)] [NativeCppClass] internal struct AlertMapValue { }
[StructLayout(LayoutKind.Sequential, Size = 28)] [NativeCppClass] internal struct AlertEntry { }
[StructLayout(LayoutKind.Sequential, Size = 28)] [NativeCppClass] internal struct AlertPair { }

// std::string: chars inline at 0 while the capacity at 20 is below 16, else a heap pointer; size at 16.
[StructLayout(LayoutKind.Sequential, Size = 24)] [NativeCppClass] internal struct StdString { }
[StructLayout(LayoutKind.Sequential, Size = 24)] [NativeCppClass] internal struct StringStorage { }

// Streams: streambuf (eback 4, gptr 8, egptr 12), filebuf (mode word 60), ios_base (locale block 4),
// a stream (its ios part at 80), fpos (two 64-bit offsets), the sentry (ok flag at 4) and iostate.
[StructLayout(LayoutKind.Sequential, Size = 60)] [NativeCppClass] internal struct StreamBuffer { }
[StructLayout(LayoutKind.Sequential, Size = 64)] [NativeCppClass] internal struct FileBuffer { }
[StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct IosBase { }
[StructLayout(LayoutKind.Sequential, Size = 88)] [NativeCppClass] internal struct IoStream { }
[StructLayout(LayoutKind.Sequential, Size = 16)] [NativeCppClass] internal struct StreamPosition { }
[StructLayout(LayoutKind.Sequential, Size = 1)]
[NativeCppClass]
internal struct BasicStream
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct sentry { }
}
[StructLayout(LayoutKind.Sequential, Size = 4)] [NativeCppClass] internal struct StreamState { }

// MFC: arrays (data 4, size 8, capacity 12, grow-by 16), the archive (mode 24, buffer current 28 and
// end 32), the app (restart flags at 172) and the message map (base-map function, entries).
[StructLayout(LayoutKind.Sequential, Size = 4)] [NativeCppClass] internal struct CObject { }
[StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct CDumpContext { }
[StructLayout(LayoutKind.Sequential, Size = 36)] [NativeCppClass] internal struct CArchive { }
[StructLayout(LayoutKind.Sequential, Size = 20)] [NativeCppClass] internal struct CStringArray { }
[StructLayout(LayoutKind.Sequential, Size = 20)] [NativeCppClass] internal struct DiskArray { }
[StructLayout(LayoutKind.Sequential, Size = 20)] [NativeCppClass] internal struct NicArray { }
[StructLayout(LayoutKind.Sequential, Size = 176)] [NativeCppClass] internal struct CWinApp { }
[StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct AFX_MSGMAP { }

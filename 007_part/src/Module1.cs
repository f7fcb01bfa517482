/*
 * Static helpers for `Module1` that work on native objects by reading and writing 32-bit words at
 * fixed byte offsets. They cover alert map and list nodes, a vector-like queue of 12-byte
 * `STAT_ITEM` records, `CString` arrays, `CTime` and `CTimeSpan` values, archive and stream
 * helpers, and CRT or HRESULT error mapping. Several layouts recur: a queue holds begin, end and
 * capacity-end pointers at offsets 0, 4 and 8. A string keeps its characters inline unless the
 * word at +20 is 16 or more, in which case the first word points to them. The queue helpers rely
 * on those three pointers staying ordered and 12-byte aligned.
 */
using System;
using System.Runtime.InteropServices;
using std;

internal partial class Module1
{
	internal unsafe static AlertListAllocator* GetAllocatorBase(AlertListAlloc* self) => (AlertListAllocator*)self;

	internal unsafe static bool* ForwardBool(bool* _Arg) => _Arg;

	internal unsafe static AlertConstIterator* ForwardConstIterator(AlertConstIterator* _Arg) => _Arg;

	/// <summary>
	/// Packs an insert result: the node pointer is copied as one 32-bit word at offset 0, and the
	/// success flag as one byte at offset 4. The moved variant below does exactly the same copy.
	/// </summary>
	internal unsafe static AlertInsertResult* ConstructInsertResult(AlertInsertResult* self, AlertTreeNode** _Val1, bool* _Val2)
	{
		*(int*)self = *(int*)_Val1;
		*(sbyte*)((uint)self + 4) = *(sbyte*)_Val2;
		return self;
	}

	internal unsafe static AlertInsertResult* ConstructInsertResultMoved(AlertInsertResult* self, AlertTreeNode** _Val1, bool* _Val2)
	{
		*(int*)self = *(int*)_Val1;
		*(sbyte*)((uint)self + 4) = *(sbyte*)_Val2;
		return self;
	}

	internal unsafe static AlertTreeIterator* ForwardTreeIterator(AlertTreeIterator* _Arg) => _Arg;

	internal unsafe static tagPERFALERTSTRUCT* ForwardPerfAlert(tagPERFALERTSTRUCT* _Arg) => _Arg;

	internal unsafe static void ConstructPerfAlert(PerfAlertAllocator* allocator, tagPERFALERTSTRUCT* _Ptr, tagPERFALERTSTRUCT* self)
	{
		AssignPerfAlert(_Ptr, self);
	}

	/// <summary>
	/// Copies the raw pointer block [_First, _Last) with `memmove`, so overlapping ranges are
	/// handled. It returns the address just past the last copied slot; for example, three 4-byte
	/// pointers return `_Dest` + 12, and an empty range returns `_Dest` unchanged.
	/// </summary>
	internal unsafe static tagALERTSTRUCT** CopyAlertPointers(tagALERTSTRUCT** _First, tagALERTSTRUCT** _Last, tagALERTSTRUCT** _Dest)
	{
		uint byteCount = (uint)_Last - (uint)_First;
		memmove(_Dest, _First, byteCount);
		return (tagALERTSTRUCT**)((uint)_Dest + byteCount);
	}

	internal unsafe static tagALERTSTRUCT*** ForwardAlertPointerRef(tagALERTSTRUCT*** _Arg) => _Arg;

	internal unsafe static tagPERFALERTSTRUCT* MovePerfAlert(tagPERFALERTSTRUCT* _Arg) => _Arg;

	internal unsafe static void ConstructPerfAlertMoved(PerfAlertAllocator* allocator, tagPERFALERTSTRUCT* _Ptr, tagPERFALERTSTRUCT* self)
	{
		MoveAssignPerfAlert(_Ptr, self);
	}

	internal unsafe static AlertTreeNode** ForwardNodeRef(AlertTreeNode** _Val) => _Val;

	internal unsafe static void* UnwrapNodeRef(AlertTreeNode** _It) => _It;

	internal unsafe static AlertTreeNode** MoveNodeRef(AlertTreeNode** _Arg) => _Arg;

	/// <summary>
	/// Stores the new value and returns the old one, so the caller keeps ownership of whatever node
	/// was in the slot before.
	/// </summary>
	internal unsafe static AlertTreeNode* ExchangeNode(AlertTreeNode** _Val, void** _New_val)
	{
		nint previous = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (AlertTreeNode*)previous;
	}

	/// <summary>
	/// The holder keeps its allocator at offset 0 and its node at offset 4. Only a held node is
	/// freed, as a 44-byte block, so after `ReleaseNodeHolder` has zeroed the slot this call does
	/// nothing.
	/// </summary>
	internal unsafe static void FreeNodeHolder(AlertMapNodeHolder* self)
	{
		uint node = (uint)(*(int*)((uint)self + 4));
		if (node != 0)
		{
			delete((void*)node, 44u);
		}
	}

	/// <summary>
	/// The node slot is zeroed before allocating, so if `AllocateMapNodes` throws, the holder is
	/// left empty rather than pointing at stale memory.
	/// </summary>
	internal unsafe static void AllocateNodeHolder(AlertMapNodeHolder* self)
	{
		*(int*)((uint)self + 4) = 0;
		int node = (int)AllocateMapNodes(*(AlertMapNodeAllocator**)self, 1u);
		*(int*)((uint)self + 4) = node;
	}

	/// <summary>
	/// Hands the node to the caller and clears the slot, which stops `FreeNodeHolder` from deleting
	/// it later.
	/// </summary>
	internal unsafe static AlertMapNode* ReleaseNodeHolder(AlertMapNodeHolder* self)
	{
		int node = *(int*)((uint)self + 4);
		*(int*)((uint)self + 4) = 0;
		return (AlertMapNode*)node;
	}

	/// <summary>
	/// Must run before any allocate, release or free call, because those read the allocator and
	/// node words it sets here.
	/// </summary>
	internal unsafe static AlertMapNodeHolder* InitNodeHolder(AlertMapNodeHolder* self, AlertMapNodeAllocator* _Al_)
	{
		*(int*)self = (int)_Al_;
		*(int*)((uint)self + 4) = 0;
		return self;
	}

	internal unsafe static void AllocateListNodeHolder(AlertListNodeHolder* self)
	{
		*(int*)((uint)self + 4) = 0;
		int node = (int)AllocateListNodes(*(AlertListAllocator**)self, 1u);
		*(int*)((uint)self + 4) = node;
	}

	internal unsafe static AlertListNodeHolder* InitListNodeHolder(AlertListNodeHolder* self, AlertListAllocator* _Al_)
	{
		*(int*)self = (int)_Al_;
		*(int*)((uint)self + 4) = 0;
		return self;
	}

	internal unsafe static void ConstructNodePointer(AlertMapNode** _Obj, AlertMapNode** self)
	{
		*(int*)_Obj = *(int*)self;
	}

	/// <summary>
	/// An entry is a 32-bit key at offset 0 followed by an alert struct at +4. The key is copied as
	/// a word and the alert through `AssignAlert`, so any copy rules the alert type has are
	/// applied.
	/// </summary>
	internal unsafe static void ConstructAlertEntry(AlertListAllocator* allocator, AlertEntry* _Ptr, AlertPair* self)
	{
		*(int*)_Ptr = *(int*)self;
		AssignAlert((tagALERTSTRUCT*)((uint)_Ptr + 4), (tagALERTSTRUCT*)((uint)self + 4));
	}

	internal unsafe static void ConstructNodeRef(AlertTreeNode** _Obj, AlertTreeNode** self)
	{
		*(int*)_Obj = *(int*)self;
	}

	internal unsafe static AlertTreeNode** ForwardNodeRefArg(AlertTreeNode** _Arg) => _Arg;

	internal unsafe static tagALERTSTRUCT** ForwardAlertPointer(tagALERTSTRUCT** _Arg) => _Arg;

	internal unsafe static void ConstructAlertPointer(tagALERTSTRUCT** _Obj, tagALERTSTRUCT** self)
	{
		*(int*)_Obj = *(int*)self;
	}

	internal unsafe static AlertMapNode* ExchangeNodePointer(AlertMapNode** _Val, void** _New_val)
	{
		nint previous = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (AlertMapNode*)previous;
	}

	internal unsafe static AlertEntry* InitAlertEntry(AlertEntry* self, AlertPair* _Right)
	{
		*(int*)self = *(int*)_Right;
		AssignAlert((tagALERTSTRUCT*)((uint)self + 4), (tagALERTSTRUCT*)((uint)_Right + 4));
		return self;
	}

	internal unsafe static void* UnwrapConstIterator(AlertConstIterator* _It) => _It;

	internal unsafe static AlertMapNode** ForwardNodePointer(AlertMapNode** _Arg) => _Arg;

	internal unsafe static void* UnwrapAlertEntry(AlertEntry* _It) => _It;

	internal unsafe static tagALERTSTRUCT** MoveAlertPointer(tagALERTSTRUCT** _Val) => _Val;

	internal unsafe static void* UnwrapAlertPointer(tagALERTSTRUCT** _It) => _It;

	internal unsafe static uint* ForwardKey(uint* _Arg) => _Arg;

	internal unsafe static void Dump(CObject* self, CDumpContext* dc)
	{
	}

	internal unsafe static void AssertValid(CObject* self)
	{
	}

	/// <summary>
	/// Treats a short read as an error: any byte count other than `nCount` throws an archive
	/// exception with code 3, so callers never see a partial buffer.
	/// </summary>
	internal unsafe static void EnsureRead(CArchive* self, void* lpBuf, uint nCount)
	{
		if (Read(self, lpBuf, nCount) != nCount)
		{
			AfxThrowArchiveException(3, null);
		}
	}

	/// <summary>
	/// Maps the `memcpy_s` result to MFC exceptions. 0 and 80 return normally, 12 throws a memory
	/// exception, and 22, 34 and any other value throw an invalid-argument exception.
	/// </summary>
	internal unsafe static void CheckedCopy(void* _S1, uint _S1max, void* _S2, uint _N)
	{
		switch (memcpy_s(_S1, _S1max, _S2, _N))
		{
		default:
			AfxThrowInvalidArgException();
			break;
		case 0:
		case 80:
			break;
		case 12:
			AfxThrowMemoryException();
			break;
		case 22:
		case 34:
			AfxThrowInvalidArgException();
			break;
		}
	}

	internal unsafe static void delete(void* _Block, void* _Where, aa.__clr_placement_new_t placement)
	{
	}

	internal unsafe static void* @new(uint _Size, void* _Where) => _Where;

	internal unsafe static ATL.CTimeSpan* InitTimeSpan(ATL.CTimeSpan* self, long time)
	{
		*(long*)self = time;
		return self;
	}

	/// <summary>
	/// Appends by writing at the current element count read from offset +8. `SetAtGrow` enlarges
	/// the array, and the returned index is the old count; for example, an array of 3 returns 3.
	/// </summary>
	internal unsafe static int AddString(CStringArray* self, sbyte* newElement)
	{
		int index = *(int*)((uint)self + 8);
		SetAtGrow(self, index, newElement);
		return index;
	}

	internal unsafe static int AddString(CStringArray* self, ATL.CString* newElement)
	{
		int index = *(int*)((uint)self + 8);
		SetAtGrow(self, index, newElement);
		return index;
	}

	/// <summary>
	/// Returns 1 when bit 0 of the mode word at +24 is clear, and 0 when it is set.
	/// </summary>
	internal unsafe static int IsStoring(CArchive* self)
	{
		return ~*(int*)((uint)self + 24) & 1;
	}

	internal unsafe static void Serialize(CObject* self, CArchive* ar)
	{
	}

	internal unsafe static void DestroyObject(CObject* self)
	{
	}

	internal unsafe static CObject* AsObject(CObject* self)
	{
		return self;
	}

	/// <summary>
	/// Same mapping as `CheckedCopy`, but it returns a code. 0 and 80 come back unchanged, and the
	/// other codes throw, so the returns after them are only reached if a throw helper returns.
	/// </summary>
	internal static int AfxCrtErrorCheck(int error)
	{
		switch (error)
		{
		case 0:
		case 80:
			return error;
		case 12:
			AfxThrowMemoryException();
			return error;
		case 22:
		case 34:
			AfxThrowInvalidArgException();
			return error;
		default:
			AfxThrowInvalidArgException();
			return 0;
		}
	}

	/// <summary>
	/// Builds a total number of seconds. For example, 1 day, 2 hours, 3 minutes and 4 seconds gives
	/// ((24 + 2) * 60 + 3) * 60 + 4 = 93784. The day term is widened to 64 bits first, so large day
	/// counts do not overflow 32 bits.
	/// </summary>
	internal unsafe static ATL.CTimeSpan* InitTimeSpan(ATL.CTimeSpan* self, int lDays, int nHours, int nMins, int nSecs)
	{
		*(long*)self = (((lDays * 24L + nHours) * 60L + nMins) * 60L + nSecs);
		return self;
	}

	/// <summary>
	/// Stores the current time as a 64-bit `_time64` value. Passing null means the result is only
	/// returned, not also written elsewhere.
	/// </summary>
	internal unsafe static ATL.CTime* InitCurrentTime(ATL.CTime* self)
	{
		*(long*)self = _time64(null);
		return self;
	}

	internal unsafe static ATL.CTime* InitTime(ATL.CTime* self, long time)
	{
		*(long*)self = time;
		return self;
	}

	internal unsafe static void RemoveAllStrings(CStringArray* self)
	{
		SetSize(self, 0, -1);
	}

	internal unsafe static ATL.CTime* InitTime(ATL.CTime* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal unsafe static void FreeMemory(void* p)
	{
		delete(p);
	}

	/// <summary>
	/// Always ends in an exception. One specific HRESULT becomes an MFC memory exception, and every
	/// other code is thrown as an OLE exception carrying `hr`.
	/// </summary>
	internal static void CheckError(int hr)
	{
		if (hr == -2147024882)
		{
			AfxThrowMemoryException();
		}
		AfxThrowOleException(hr);
	}

	/// <summary>
	/// Values that are zero or negative as signed integers pass through unchanged. Positive codes
	/// keep their low 16 bits and take the 0x8007 prefix; for example, 5 becomes 0x80070005.
	/// </summary>
	internal static int HRESULT_FROM_WIN32(uint x)
	{
		uint result = ((0 >= (int)x) ? x : (x & 0xFFFFu | 0x80070000u));
		return (int)result;
	}

	internal unsafe static void* @new(uint size, void* _Where, aa.__clr_placement_new_t placement)
	{
		return _Where;
	}

	/// <summary>
	/// Walks `count` disk records of 16 bytes each, starting at the data pointer at +4, with the
	/// count read from +8. It returns the largest busy percentage found, or 0 when the array is
	/// empty or no record is above 0.
	/// </summary>
	internal unsafe static float GetMaxDiskBusyPercent(DISK_STAT_ITEM* self, DiskArray* diskArray)
	{
		float maxPercent = 0f;
		tagDISKSTRUCT* disk = (tagDISKSTRUCT*)(*(int*)((uint)diskArray + 4));
		int count = *(int*)((uint)diskArray + 8);
		if (0 < count)
		{
			uint remaining = (uint)count;
			do
			{
				// The percentage is the sum of the two floats at offsets 0 and 4 of the record,
				// scaled by 100. For example, 0.25 and 0.5 give 75.
				float percent = (float)(((double)*(float*)((uint)disk + 4) + *(float*)disk) * 100.0);
				if (percent > maxPercent)
				{
					maxPercent = percent;
				}
				disk = (tagDISKSTRUCT*)((uint)disk + 16);
				remaining--;
			}
			while (remaining > 0);
		}
		return maxPercent;
	}

	internal unsafe static int GetDiskCount(DiskArray* self)
	{
		return *(int*)((uint)self + 8);
	}

	internal unsafe static tagDISKSTRUCT* GetDiskData(DiskArray* self)
	{
		return (tagDISKSTRUCT*)(*(int*)((uint)self + 4));
	}

	internal unsafe static void delete(void* _Block, void* _Where, r.__clr_placement_new_t placement)
	{
	}

	internal unsafe static void* @new(uint size, void* _Where, r.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal unsafe static void delete(void* _Block, void* _Where, ab.__clr_placement_new_t placement)
	{
	}

	internal unsafe static void* @new(uint size, void* _Where, ab.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal unsafe static AFX_MSGMAP* GetMessageMap(CLV_PerformanceModuleApp* self)
	{
		return GetThisMessageMap();
	}

	internal unsafe static void DestroyApp(CLV_PerformanceModuleApp* self)
	{
		DestroyWinApp((CWinApp*)self);
	}

	/// <summary>
	/// Fixed recovery settings: a 5000 ping interval, no recovery parameter and no restart flags.
	/// </summary>
	internal unsafe static uint GetRecoveryPingInterval(CWinApp* self)
	{
		return 5000u;
	}

	internal unsafe static void* GetRecoveryParameter(CWinApp* self)
	{
		return null;
	}

	internal unsafe static uint GetRestartFlags(CWinApp* self)
	{
		return 0u;
	}

	/// <summary>
	/// Each of these six checks tests one bit of the flags word at +172 and returns the masked
	/// value, not 1. For example, a set 0x20 bit returns 32, so callers should test for nonzero.
	/// </summary>
	internal unsafe static int RestoresAutosavedFilesAtRestart(CWinApp* self)
	{
		return *(int*)((uint)self + 172) & 0x20;
	}

	internal unsafe static int ReopensPreviousFilesAtRestart(CWinApp* self)
	{
		return *(int*)((uint)self + 172) & 0x10;
	}

	internal unsafe static int AutosavesAtInterval(CWinApp* self)
	{
		return *(int*)((uint)self + 172) & 8;
	}

	internal unsafe static int AutosavesAtRestart(CWinApp* self)
	{
		return *(int*)((uint)self + 172) & 4;
	}

	internal unsafe static int SupportsApplicationRecovery(CWinApp* self)
	{
		return *(int*)((uint)self + 172) & 2;
	}

	internal unsafe static int SupportsRestartManager(CWinApp* self)
	{
		return *(int*)((uint)self + 172) & 1;
	}

	internal unsafe static void delete(void* _Block, void* _Where, z.__clr_placement_new_t placement)
	{
	}

	internal unsafe static void* @new(uint size, void* _Where, z.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal unsafe static void delete(void* _Block, void* _Where, m.__clr_placement_new_t placement)
	{
	}

	internal unsafe static void* @new(uint size, void* _Where, m.__clr_placement_new_t placement)
	{
		return _Where;
	}

	/// <summary>
	/// Works like `GetMaxDiskBusyPercent` but over 12-byte NIC records, returning the largest
	/// summed load without scaling, or 0 when the array is empty.
	/// </summary>
	internal unsafe static float GetMaxNicLoad(NIC_STAT_ITEM* self, NicArray* nicInfoArray)
	{
		float maxLoad = 0f;
		float load;
		tagNICSTRUCT* nic;
		tagNICSTRUCT* nics = (tagNICSTRUCT*)(*(int*)((uint)nicInfoArray + 4));
		int count = *(int*)((uint)nicInfoArray + 8);
		if (0 < count)
		{
			// The cursor starts 4 bytes into the first record, so the two floats summed are those
			// at record offsets 4 and 8.
			nic = (tagNICSTRUCT*)((uint)nics + 4);
			uint remaining = (uint)count;
			do
			{
				load = (float)((double)*(float*)((uint)nic + 4) + *(float*)nic);
				if (load > maxLoad)
				{
					maxLoad = load;
				}
				nic = (tagNICSTRUCT*)((uint)nic + 12);
				remaining--;
			}
			while (remaining > 0);
		}
		return maxLoad;
	}

	internal unsafe static int GetNicCount(NicArray* self)
	{
		return *(int*)((uint)self + 8);
	}

	internal unsafe static tagNICSTRUCT* GetNicData(NicArray* self)
	{
		return (tagNICSTRUCT*)(*(int*)((uint)self + 4));
	}

	internal unsafe static void delete(void* _Block, void* _Where, u.__clr_placement_new_t placement)
	{
	}

	internal unsafe static void* @new(uint size, void* _Where, u.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal static uint ForwardLength(uint _Val)
	{
		return _Val;
	}

	internal unsafe static ALERT_TYPE* InitAlertType(ALERT_TYPE* self, ALERT_TYPE._ENUM value)
	{
		*(int*)self = (int)value;
		return self;
	}

	/// <summary>
	/// The message string sits at +4 inside the exception and the detail string at +28. Both are
	/// read with the inline-or-heap rule used by `GetStringData`.
	/// </summary>
	internal unsafe static sbyte* GetExceptionMessage(LV_Exception* self)
	{
		StdString* text = (StdString*)((uint)self + 4);
		sbyte* result = (sbyte*)text;
		// A value of 16 or more at +20 means the characters live on the heap and the first word
		// points to them. Below 16, they are stored inline starting at the string object itself.
		if (16u <= (uint)(*(int*)((uint)text + 20)))
		{
			result = (sbyte*)(*(int*)text);
		}
		return result;
	}

	internal unsafe static sbyte* GetExceptionDetail(LV_Exception* self)
	{
		StdString* text = (StdString*)((uint)self + 28);
		sbyte* result = (sbyte*)text;
		if (16u <= (uint)(*(int*)((uint)text + 20)))
		{
			result = (sbyte*)(*(int*)text);
		}
		return result;
	}

	internal unsafe static void DestroyStream(IoStream* self)
	{
		IoStream* stream = (IoStream*)((uint)self + 80);
		DestroyIos(stream);
		DestroyIosBase((IosBase*)stream);
	}

	/// <summary>
	/// Averages the queue only when `IsStatWindowFull` accepts it for `statMinutes`. The average is
	/// the total from `SumStats` divided by the item count, where the count is the byte span
	/// divided by 12.
	/// </summary>
	internal unsafe static float GetAverageStat(PerformanceAlertChecker* pObj, StatQueue* statQueue, uint statMinutes)
	{
		if (IsStatWindowFull(pObj, statQueue, statMinutes))
		{
			float total = SumStats(pObj, statQueue);
			// For example, a total of 600 over 5 items gives 120.
			return (float)((double)total / (double)(float)((*(int*)((uint)statQueue + 4) - *(int*)statQueue) / 12));
		}
		// A -1 result means IsStatWindowFull rejected the queue for this window, so callers must
		// treat any negative result as "no average".
		return -1f;
	}

	internal unsafe static StatIterator* InitStatIterator(StatIterator* self)
	{
		*(int*)self = 0;
		return self;
	}

	internal unsafe static STAT_ITEM* GetStatPointer(StatIterator* self)
	{
		return (STAT_ITEM*)(*(int*)self);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StatPositionsDiffer(StatPosition* self, StatPosition* _Right)
	{
		return *(int*)self != *(int*)_Right;
	}

	internal unsafe static StatPosition* InitStatPosition(StatPosition* self)
	{
		*(int*)self = 0;
		return self;
	}

	/// <summary>
	/// Returns the item just before the end pointer, so the queue must not be empty.
	/// </summary>
	internal unsafe static STAT_ITEM* GetLastStat(StatQueue* self)
	{
		return (STAT_ITEM*)(*(int*)((uint)self + 4) - 12);
	}

	internal unsafe static STAT_ITEM* GetFirstStat(StatQueue* self)
	{
		return (STAT_ITEM*)(*(int*)self);
	}

	/// <summary>
	/// The byte distance from begin to end, divided by the 12-byte item size. For example, a span
	/// of 36 bytes gives 3.
	/// </summary>
	internal unsafe static uint GetStatCount(StatQueue* self)
	{
		return (uint)((*(int*)((uint)self + 4) - *(int*)self) / 12);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsStatQueueEmpty(StatQueue* self)
	{
		return *(int*)self == *(int*)((uint)self + 4);
	}

	internal unsafe static StatIterator* GetStatEnd(StatQueue* self, StatIterator* _Last)
	{
		*(int*)_Last = *(int*)((uint)self + 4);
		return _Last;
	}

	internal unsafe static StatIterator* GetStatBegin(StatQueue* self, StatIterator* _First)
	{
		*(int*)_First = *(int*)self;
		return _First;
	}

	internal unsafe static void PushStat(StatQueue* self, STAT_ITEM* _Val)
	{
		PushBackStat(self, _Val);
	}

	internal unsafe static StatQueue* InitStatQueue(StatQueue* self)
	{
		*(int*)self = 0;
		*(int*)((uint)self + 4) = 0;
		*(int*)((uint)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Steps the get pointer back by one character. It succeeds only when a character exists before
	/// the get pointer, and either `_Meta` equals that character, `_Meta` is -1, or bit 2 of the
	/// word at +60 is clear.
	/// </summary>
	internal unsafe static int PutBackChar(FileBuffer* self, int _Meta)
	{
		sbyte* next = gptr((StreamBuffer*)self);
		if (next != null && (uint)next > (uint)eback((StreamBuffer*)self))
		{
			bool matches;
			if (-1 != _Meta)
			{
				sbyte metaChar = (sbyte)_Meta;
				sbyte previousChar = *(sbyte*)((uint)next - 1u);
				matches = metaChar == previousChar;
			}
			else
			{
				matches = true;
			}
			// When bit 2 is clear, a mismatching character may still overwrite the previous buffer
			// byte. When bit 2 is set, only a matching character or -1 is accepted.
			if (matches || ((*(int*)((uint)self + 60) & 2) == 0))
			{
				gbump((StreamBuffer*)self, -1);
				if (-1 != _Meta)
				{
					*gptr((StreamBuffer*)self) = (sbyte)_Meta;
				}
				// On success it returns the put-back character. When `_Meta` is -1, it returns 0
				// so the result is not mistaken for failure, which is reported as -1.
				return (-1 == _Meta) ? 0 : _Meta;
			}
		}
		return -1;
	}

	internal unsafe static sbyte* GetStringData(StdString* self)
	{
		sbyte* result = (sbyte*)self;
		if (16u <= (uint)(*(int*)((uint)self + 20)))
		{
			result = (sbyte*)(*(int*)self);
		}
		return result;
	}

	internal unsafe static StatIterator* InitStatIterator(StatIterator* self, STAT_ITEM* _Parg, _Container_base0* _Pvector)
	{
		*(int*)self = (int)_Parg;
		return self;
	}

	internal unsafe static AlertMapIterator* InitMapIterator(AlertMapIterator* self)
	{
		*(int*)self = 0;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsSentryOk(BasicStream.sentry* self)
	{
		return *(sbyte*)((uint)self + 4) != 0;
	}

	internal unsafe static sbyte* ForwardChars(sbyte* self)
	{
		return self;
	}

	/// <summary>
	/// The offset is the sum of the two 64-bit fields at offsets 0 and 8.
	/// </summary>
	internal unsafe static long GetStreamOffset(StreamPosition* self)
	{
		return *(long*)((uint)self + 8) + *(long*)self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool MapIteratorsEqual(AlertMapIterator* self, AlertMapIterator* _Right)
	{
		return *(int*)self == *(int*)_Right;
	}

	/// <summary>
	/// The mapped value is stored 16 bytes into the node that the iterator points to.
	/// </summary>
	internal unsafe static AlertMapValue* GetMapValue(AlertMapIterator* self)
	{
		return (AlertMapValue*)(*(int*)self + 16);
	}

	internal unsafe static AlertListIterator* InitListIterator(AlertListIterator* self)
	{
		*(int*)self = 0;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StatPositionsEqual(StatPosition* self, StatPosition* _Right)
	{
		return *(int*)self == *(int*)_Right;
	}

	internal unsafe static StatPosition* AdvanceStatPosition(StatPosition* self)
	{
		*(int*)self = *(int*)self + 12;
		return self;
	}

	internal unsafe static StatPosition* InitStatPosition(StatPosition* self, STAT_ITEM* _Parg, _Container_base0* _Pvector)
	{
		*(int*)self = (int)_Parg;
		return self;
	}

	internal unsafe static StatAllocator* GetStatAllocator(StatQueue* self)
	{
		return (StatAllocator*)self;
	}

	internal unsafe static void OrphanStats(StatQueue* self, STAT_ITEM* _Last, STAT_ITEM* _Ptr)
	{
	}

	internal unsafe static void DestroyStatRange(StatQueue* self, STAT_ITEM* _First, STAT_ITEM* _Last)
	{
	}

	/// <summary>
	/// The iterator gets whatever node `FindMapNode` returns for the key; compare it with the end
	/// iterator before reading the value.
	/// </summary>
	internal unsafe static AlertMapIterator* FindMapEntry(AlertMap* self, AlertMapIterator* n, uint* _Keyval)
	{
		*(int*)n = (int)FindMapNode(self, _Keyval);
		return n;
	}

	internal unsafe static AlertMapIterator* GetMapBegin(AlertMap* self, AlertMapIterator* n)
	{
		*(int*)n = *(int*)self;
		return n;
	}

	/// <summary>
	/// Measures the string up to its terminating zero and then assigns exactly that many
	/// characters. An empty string gives a size of 0.
	/// </summary>
	internal unsafe static StdString* AssignString(StdString* self, sbyte* _Ptr)
	{
		sbyte* end = _Ptr;
		if (0 != *_Ptr)
		{
			do
			{
				end++;
			}
			while (0 != *end);
		}
		uint size = (uint)end - (uint)_Ptr;
		return AssignChars(self, _Ptr, size);
	}

	internal unsafe static sbyte* GetBufferData(StringStorage* self)
	{
		sbyte* result = (sbyte*)self;
		if (16u <= (uint)(*(int*)((uint)self + 20)))
		{
			result = (sbyte*)(*(int*)self);
		}
		return result;
	}

	internal static int EndOfFile()
	{
		return -1;
	}

	internal unsafe static int NotEndOfFile(int* _Meta)
	{
		int value = *_Meta;
		return (-1 == value) ? 0 : value;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IntsEqual(int* _Left, int* _Right)
	{
		return *_Left == *_Right;
	}

	internal unsafe static int CharToInt(sbyte* _Ch)
	{
		return (byte)(*_Ch);
	}

	internal unsafe static sbyte IntToChar(int* _Meta)
	{
		return (sbyte)(*_Meta);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CharsEqual(sbyte* _Left, sbyte* _Right)
	{
		return *_Left == *_Right;
	}

	internal unsafe static uint StringLength(sbyte* _First)
	{
		sbyte* end = _First;
		if (0 != *_First)
		{
			do
			{
				end++;
			}
			while (0 != *end);
		}
		return (uint)end - (uint)_First;
	}

	internal unsafe static AlertMapIterator* InitMapIterator(AlertMapIterator* self, AlertNode* _Pnode, AlertList* _Plist)
	{
		*(int*)self = (int)_Pnode;
		return self;
	}

	internal unsafe static AlertMapValue* ForwardMapValue(AlertMapValue* _Val)
	{
		return _Val;
	}

	internal unsafe static AlertMapValue* GetMapValueRef(AlertMapIterator* self)
	{
		return (AlertMapValue*)(*(int*)self + 16);
	}

	internal unsafe static AlertListIterator* InitListIterator(AlertListIterator* self, AlertNode* _Pnode, AlertList* _Plist)
	{
		*(int*)self = (int)_Pnode;
		return self;
	}

	internal unsafe static void VerifyStatPositions(StatPosition* self, StatPosition* _Right)
	{
	}

	internal unsafe static StatAllocator* GetStatStorageAllocator(StatStorage* self)
	{
		return (StatAllocator*)self;
	}

	internal unsafe static AlertList* GetListBase(AlertMap* self)
	{
		return (AlertList*)self;
	}

	/// <summary>
	/// Builds new flags bit by bit. Mode bit 1 clear adds 4, mode bit 2 clear adds 2, mode bit 8
	/// adds 8, and mode bit 4 adds 0x10. For example, mode 3 gives 0 and mode 1 gives 2.
	/// </summary>
	internal static int TranslateOpenMode(int _Mode)
	{
		int flags = ((_Mode & 1) != 0) ? 0 : 4;
		if ((_Mode & 2) == 0)
		{
			flags |= 2;
		}
		if ((_Mode & 8) != 0)
		{
			flags |= 8;
		}
		if ((_Mode & 4) != 0)
		{
			flags |= 0x10;
		}
		return flags;
	}

	internal unsafe static StreamState* ForwardStreamState(StreamState* self)
	{
		return self;
	}

	internal unsafe static sbyte* MoveChars(sbyte* _First1, sbyte* _First2, uint _Count)
	{
		memmove(_First1, _First2, _Count);
		return _First1;
	}

	internal unsafe static StatVectorData* ForwardStatStorage(StatVectorData* self)
	{
		return self;
	}

	internal unsafe static STAT_ITEM* CopyStats(STAT_ITEM* _First, STAT_ITEM* _Last, STAT_ITEM* _Dest)
	{
		return MemmoveStats(_First, _Last, _Dest);
	}

	internal unsafe static STAT_ITEM* ForwardStat(STAT_ITEM* _Arg)
	{
		return _Arg;
	}

	internal unsafe static STAT_ITEM* UnwrapStat(STAT_ITEM* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static StatStorage* InitStatStorage(StatStorage* self, _Zero_then_variadic_args_t tag)
	{
		*(int*)self = 0;
		*(int*)((uint)self + 4) = 0;
		*(int*)((uint)self + 8) = 0;
		return self;
	}

	internal unsafe static StatSizePair* ConstructSizePair(StatSizePair* self, uint* _Val1, StatQueue** _Val2)
	{
		*(int*)self = *(int*)_Val1;
		*(int*)((uint)self + 4) = *(int*)_Val2;
		return self;
	}

	/// <summary>
	/// Compares the two pointed-to words as unsigned values and returns the address of the larger
	/// one; on a tie it returns `_Left`.
	/// </summary>
	internal unsafe static sbyte** MaxPointer(sbyte** _Left, sbyte** _Right)
	{
		sbyte** result;
		if ((uint)(*(int*)_Left) >= (uint)(*(int*)_Right))
		{
			result = _Left;
		}
		else
		{
			result = _Right;
		}
		return result;
	}

	internal unsafe static FileBuffer* ForwardFileBuffer(FileBuffer* _Val)
	{
		return _Val;
	}

	internal unsafe static sbyte* ForwardCharPointer(sbyte* _Val)
	{
		return _Val;
	}

	internal unsafe static void DestroyStats(STAT_ITEM* _First, STAT_ITEM* _Last, StatAllocator* _Al)
	{
	}

	internal unsafe static AlertMapValue* MoveMapValue(AlertMapValue* self)
	{
		return self;
	}

	internal unsafe static AlertList* ForwardList(AlertList* _Val)
	{
		return _Val;
	}

	internal unsafe static StatVectorData* InitStatVector(StatVectorData* self)
	{
		*(int*)self = 0;
		*(int*)((uint)self + 4) = 0;
		*(int*)((uint)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Capacity comes from the capacity-end pointer at +8, and the proposed new capacity is 1.5
	/// times that. For example, a capacity of 10 gives 15, or `_Newsize` if that is larger, such as
	/// 20.
	/// </summary>
	internal unsafe static uint CalculateGrowth(StatQueue* self, uint _Newsize)
	{
		uint capacity = (uint)((*(int*)((uint)self + 8) - *(int*)self) / 12);
		uint half = capacity >> 1;
		uint growth;
		// 357913941 is the largest item count whose size in bytes, at 12 bytes per item, still
		// fits in 32 bits. When adding half of the capacity would pass that limit, the growth is
		// capped at it.
		if (capacity <= 357913941u - half)
		{
			growth = half + capacity;
			if (growth < _Newsize)
			{
				growth = _Newsize;
			}
		}
		else
		{
			growth = 357913941u;
		}
		return growth;
	}

	internal unsafe static void MoveStatsInto(StatQueue* self, STAT_ITEM* _First, STAT_ITEM* _Last, STAT_ITEM* _Dest)
	{
		UninitializedMoveStats(_First, _Last, _Dest, (StatAllocator*)self);
	}

	internal unsafe static STAT_ITEM* MoveStats(StatQueue* self, STAT_ITEM* _First, STAT_ITEM* _Last, STAT_ITEM* _Dest)
	{
		return UninitializedMoveStats(_First, _Last, _Dest, (StatAllocator*)self);
	}

	internal unsafe static uint MaxStatCount(StatQueue* self)
	{
		return 357913941u;
	}

	internal unsafe static STAT_ITEM* AllocateStats(StatAllocator* self, uint _Count)
	{
		// Larger counts go to ThrowLengthError before the multiply, because count * 12 would wrap in
		// 32 bits.
		if (_Count > 357913941)
		{
			ThrowLengthError();
		}
		uint byteCount = _Count * 12;
		void* result;
		// Blocks of 4096 bytes or more go through AllocateAligned and smaller ones through new. A zero
		// count allocates nothing and yields null.
		if (byteCount >= 4096)
		{
			result = AllocateAligned(byteCount);
		}
		else if (byteCount != 0)
		{
			result = @new(byteCount);
		}
		else
		{
			result = null;
		}
		return (STAT_ITEM*)result;
	}
}

internal partial class Module1
{
	private unsafe static AFX_MSGMAP* messageMap;

	// Whether the queue holds a reading for each minute of the window; an empty queue never does.
	internal unsafe static bool IsStatWindowFull(PerformanceAlertChecker* checker, StatQueue* statQueue, uint statMinutes)
	{
		uint count = GetStatCount(statQueue);
		return count != 0 && count >= statMinutes;
	}

	// The sum of the queued readings: the float at offset 8 of each 12-byte STAT_ITEM.
	internal unsafe static float SumStats(PerformanceAlertChecker* checker, StatQueue* statQueue)
	{
		float total = 0f;
		for (uint item = (uint)(*(int*)statQueue); item != (uint)(*(int*)((uint)statQueue + 4)); item += 12)
		{
			total += *(float*)(item + 8);
		}
		return total;
	}

	internal unsafe static tagALERTSTRUCT* AssignAlert(tagALERTSTRUCT* self, tagALERTSTRUCT* _Right)
	{
		*self = *_Right;
		return self;
	}

	internal unsafe static tagPERFALERTSTRUCT* AssignPerfAlert(tagPERFALERTSTRUCT* self, tagPERFALERTSTRUCT* _Right)
	{
		*self = *_Right;
		return self;
	}

	internal unsafe static tagPERFALERTSTRUCT* MoveAssignPerfAlert(tagPERFALERTSTRUCT* self, tagPERFALERTSTRUCT* _Right)
	{
		*self = *_Right;
		return self;
	}

	// The app's message map, made once: no base map, and an entry list of the end marker alone
	// (24 zero bytes), since the app declares no handlers.
	internal unsafe static AFX_MSGMAP* GetThisMessageMap()
	{
		if (messageMap == null)
		{
			uint entries = (uint)@new(24u);
			new System.Span<byte>((void*)entries, 24).Clear();
			AFX_MSGMAP* map = (AFX_MSGMAP*)@new(8u);
			*(int*)map = 0;
			*(int*)((uint)map + 4) = (int)entries;
			messageMap = map;
		}
		return messageMap;
	}
}

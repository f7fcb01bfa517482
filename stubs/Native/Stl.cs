// Stand-in for the STL pieces that the 32-bit native code calls: vector push_back and its range
// moves, the length error, map and list node allocation, map find, string assign and the streambuf
// and stream members, on the layouts declared in Types.cs.
using System;

internal partial class Module1
{
	// vector<STAT_ITEM>::push_back: grows through the code's own CalculateGrowth, AllocateStats and
	// MoveStats, then frees the old block.
	internal unsafe static void PushBackStat(StatQueue* self, STAT_ITEM* _Val)
	{
		uint last = (uint)(*(int*)((uint)self + 4));
		if (last != (uint)(*(int*)((uint)self + 8)))
		{
			*(STAT_ITEM*)last = *_Val;
			*(int*)((uint)self + 4) = (int)(last + 12);
			return;
		}
		uint count = GetStatCount(self);
		if (count == MaxStatCount(self))
		{
			ThrowLengthError();
		}
		uint capacity = CalculateGrowth(self, count + 1);
		STAT_ITEM* block = AllocateStats((StatAllocator*)self, capacity);
		*(STAT_ITEM*)((uint)block + count * 12) = *_Val;
		STAT_ITEM* first = (STAT_ITEM*)(*(int*)self);
		MoveStats(self, first, (STAT_ITEM*)last, block);
		delete(first);
		*(int*)self = (int)block;
		*(int*)((uint)self + 4) = (int)((uint)block + (count + 1) * 12);
		*(int*)((uint)self + 8) = (int)((uint)block + capacity * 12);
	}

	internal unsafe static STAT_ITEM* UninitializedMoveStats(STAT_ITEM* _First, STAT_ITEM* _Last, STAT_ITEM* _Dest, StatAllocator* _Al)
	{
		return MemmoveStats(_First, _Last, _Dest);
	}

	internal unsafe static STAT_ITEM* MemmoveStats(STAT_ITEM* _First, STAT_ITEM* _Last, STAT_ITEM* _Dest)
	{
		uint byteCount = (uint)_Last - (uint)_First;
		memmove(_Dest, _First, byteCount);
		return (STAT_ITEM*)((uint)_Dest + byteCount);
	}

	internal static void ThrowLengthError()
	{
		throw new InvalidOperationException("vector<T> too long");
	}

	internal unsafe static AlertMapNode* AllocateMapNodes(AlertMapNodeAllocator* _Al, uint _Count)
	{
		return (AlertMapNode*)@new(_Count * 44);
	}

	internal unsafe static AlertNode* AllocateListNodes(AlertListAllocator* _Al, uint _Count)
	{
		return (AlertNode*)@new(_Count * 12);
	}

	// map find: walks the tree from the root (the head's parent) for the lowest node whose key is not
	// below the key; gives the head when that node's key differs or there is none.
	internal unsafe static AlertMapNode* FindMapNode(AlertMap* self, uint* _Keyval)
	{
		uint head = (uint)(*(int*)self);
		uint found = head;
		for (uint node = (uint)(*(int*)(head + 4)); *(sbyte*)(node + 13) == 0;)
		{
			if (*(uint*)(node + 16) < *_Keyval)
			{
				node = (uint)(*(int*)(node + 8));
			}
			else
			{
				found = node;
				node = (uint)(*(int*)node);
			}
		}
		if (found != head && *_Keyval < *(uint*)(found + 16))
		{
			found = head;
		}
		return (AlertMapNode*)found;
	}

	// string::assign(ptr, count): past the capacity the chars move to a new heap buffer (of at least
	// half as much again) and the old heap buffer is freed.
	internal unsafe static StdString* AssignChars(StdString* self, sbyte* _Ptr, uint _Count)
	{
		uint capacity = (uint)(*(int*)((uint)self + 20));
		if (_Count > capacity)
		{
			uint grown = Math.Max(_Count | 15u, capacity + capacity / 2);
			sbyte* buffer = (sbyte*)@new(grown + 1);
			memmove(buffer, _Ptr, _Count);
			if (capacity >= 16)
			{
				delete((void*)(*(int*)self));
			}
			*(int*)self = (int)buffer;
			*(int*)((uint)self + 20) = (int)grown;
		}
		else
		{
			memmove(GetStringData(self), _Ptr, _Count);
		}
		*(int*)((uint)self + 16) = (int)_Count;
		GetStringData(self)[_Count] = 0;
		return self;
	}

	internal unsafe static sbyte* gptr(StreamBuffer* self)
	{
		return (sbyte*)(*(int*)((uint)self + 8));
	}

	internal unsafe static sbyte* eback(StreamBuffer* self)
	{
		return (sbyte*)(*(int*)((uint)self + 4));
	}

	internal unsafe static void gbump(StreamBuffer* self, int _Off)
	{
		*(int*)((uint)self + 8) += _Off;
	}

	// basic_ios owns nothing of its own.
	internal unsafe static void DestroyIos(IoStream* self)
	{
	}

	// ios_base frees its locale block.
	internal unsafe static void DestroyIosBase(IosBase* self)
	{
		delete((void*)(*(int*)((uint)self + 4)));
		*(int*)((uint)self + 4) = 0;
	}
}

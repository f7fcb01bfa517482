// Stand-in for the C runtime pieces that the 32-bit native code calls: operator new and delete, the
// large-block allocator, memmove, memcpy_s and _time64. The code keeps pointers in 32 bits, so all
// memory comes from regions mapped below 2 GB; a freed block is kept for the next one of its size.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
	private const uint RegionSize = 64u << 20;
	private static readonly object heapLock = new object();
	private static readonly Dictionary<uint, Stack<uint>> freedBlocks = new Dictionary<uint, Stack<uint>>();
	private static uint heapNext, heapEnd, regionHint = 0x10000000u;

	[DllImport("libc")]
	private static extern nint mmap(nint addr, nuint length, int prot, int flags, int fd, nint offset);

	// Maps a read-write region of at least the given size at the first free address below 2 GB
	// (PROT_READ | PROT_WRITE; MAP_PRIVATE | MAP_ANONYMOUS | MAP_FIXED_NOREPLACE).
	private static void MapRegion(uint size)
	{
		size = Math.Max(RegionSize, (size + 0xFFFFu) & ~0xFFFFu);
		for (; regionHint <= 0x80000000u - size; regionHint += RegionSize)
		{
			nint region = mmap((nint)regionHint, size, 3, 0x22 | 0x100000, -1, 0);
			if (region == (nint)regionHint)
			{
				heapNext = regionHint;
				heapEnd = regionHint + size;
				regionHint += size;
				return;
			}
		}
		throw new OutOfMemoryException("no address space left below 2 GB");
	}

	// Each block keeps its rounded size in the 8 bytes before it.
	internal unsafe static void* @new(uint _Size)
	{
		if (_Size > 0x7FFF0000u)
		{
			throw new OutOfMemoryException();
		}
		uint size = (_Size + 7u) & ~7u;
		uint block;
		lock (heapLock)
		{
			if (freedBlocks.TryGetValue(size, out Stack<uint> blocks) && blocks.Count > 0)
			{
				block = blocks.Pop();
			}
			else
			{
				if (heapEnd - heapNext < size + 8)
				{
					MapRegion(size + 8);
				}
				block = heapNext + 8;
				heapNext += size + 8;
				*(uint*)(block - 8) = size;
			}
		}
		return (void*)block;
	}

	internal unsafe static void delete(void* _Block)
	{
		if (_Block == null)
		{
			return;
		}
		uint block = (uint)_Block;
		lock (heapLock)
		{
			uint size = *(uint*)(block - 8);
			if (!freedBlocks.TryGetValue(size, out Stack<uint> blocks))
			{
				freedBlocks[size] = blocks = new Stack<uint>();
			}
			blocks.Push(block);
		}
	}

	internal unsafe static void delete(void* _Block, uint _Size)
	{
		delete(_Block);
	}

	internal unsafe static void* AllocateAligned(uint _Bytes)
	{
		return @new(_Bytes);
	}

	internal unsafe static void* memmove(void* _Dst, void* _Src, uint _Size)
	{
		Buffer.MemoryCopy(_Src, _Dst, _Size, _Size);
		return _Dst;
	}

	// memcpy_s: 22 (EINVAL) for a null pointer, 34 (ERANGE) when the destination is too small;
	// either clears a destination that is there.
	internal unsafe static int memcpy_s(void* _Dst, uint _DstSize, void* _Src, uint _Count)
	{
		if (_Count == 0)
		{
			return 0;
		}
		if (_Dst == null)
		{
			return 22;
		}
		if (_Src == null || _DstSize < _Count)
		{
			new Span<byte>(_Dst, (int)_DstSize).Clear();
			return _Src == null ? 22 : 34;
		}
		memmove(_Dst, _Src, _Count);
		return 0;
	}

	internal unsafe static long _time64(long* _Time)
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		if (_Time != null)
		{
			*_Time = now;
		}
		return now;
	}
}

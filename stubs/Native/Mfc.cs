// Stand-in for the MFC pieces that the 32-bit native code calls: its exceptions, CArchive::Read,
// CStringArray's SetAtGrow and SetSize, and CWinApp's destructor, on the layouts declared in Types.cs.
using System;
using System.IO;
using System.Runtime.InteropServices;

// CArchiveException: its cause (3 is end of file) and the file name.
internal class CArchiveException : IOException
{
	internal readonly int m_cause;

	internal CArchiveException(int cause, string fileName) : base("archive exception, cause " + cause + (fileName == null ? "" : " in " + fileName))
	{
		m_cause = cause;
	}
}

internal partial class Module1
{
	internal unsafe static void AfxThrowArchiveException(int cause, sbyte* lpszArchiveName)
	{
		throw new CArchiveException(cause, lpszArchiveName == null ? null : new string(lpszArchiveName));
	}

	internal static void AfxThrowInvalidArgException()
	{
		throw new ArgumentException();
	}

	internal static void AfxThrowMemoryException()
	{
		throw new OutOfMemoryException();
	}

	internal static void AfxThrowOleException(int sc)
	{
		throw new COMException(null, sc);
	}

	// CArchive::Read from the archive's buffer (current at 28, end at 32): the count read.
	internal unsafe static uint Read(CArchive* self, void* lpBuf, uint nMax)
	{
		uint current = (uint)(*(int*)((uint)self + 28));
		uint count = Math.Min(nMax, (uint)(*(int*)((uint)self + 32)) - current);
		memmove(lpBuf, (void*)current, count);
		*(int*)((uint)self + 28) = (int)(current + count);
		return count;
	}

	// CStringArray::SetAtGrow: the element becomes a heap copy of the string.
	internal unsafe static void SetAtGrow(CStringArray* self, int nIndex, sbyte* newElement)
	{
		if (nIndex >= *(int*)((uint)self + 8))
		{
			SetSize(self, nIndex + 1, -1);
		}
		int length = (int)StringLength(newElement);
		sbyte* copy = (sbyte*)@new((uint)length + 1);
		memmove(copy, newElement, (uint)length + 1);
		int* element = (int*)(*(int*)((uint)self + 4) + nIndex * 4);
		delete((void*)*element);
		*element = (int)copy;
	}

	internal unsafe static void SetAtGrow(CStringArray* self, int nIndex, ATL.CString* newElement)
	{
		SetAtGrow(self, nIndex, (sbyte*)(*(int*)newElement));
	}

	// CStringArray::SetSize: frees the elements past the new size, and the array at size 0; grows the
	// array to at least twice its capacity, new elements empty.
	internal unsafe static void SetSize(CStringArray* self, int nNewSize, int nGrowBy)
	{
		if (nGrowBy >= 0)
		{
			*(int*)((uint)self + 16) = nGrowBy;
		}
		int* data = (int*)(*(int*)((uint)self + 4));
		int size = *(int*)((uint)self + 8);
		int capacity = *(int*)((uint)self + 12);
		for (int i = nNewSize; i < size; i++)
		{
			delete((void*)data[i]);
		}
		if (nNewSize == 0)
		{
			delete(data);
			data = null;
			capacity = 0;
		}
		else if (nNewSize > capacity)
		{
			capacity = Math.Max(nNewSize, capacity * 2);
			int* grown = (int*)@new((uint)capacity * 4);
			memmove(grown, data, (uint)Math.Min(size, nNewSize) * 4);
			delete(data);
			data = grown;
		}
		if (nNewSize > size)
		{
			new Span<int>(data + size, nNewSize - size).Clear();
		}
		*(int*)((uint)self + 4) = (int)data;
		*(int*)((uint)self + 8) = nNewSize;
		*(int*)((uint)self + 12) = capacity;
	}

	// CWinApp's destructor: the host's teardown, which this stand-in has nothing of.
	internal unsafe static void DestroyWinApp(CWinApp* self)
	{
	}
}

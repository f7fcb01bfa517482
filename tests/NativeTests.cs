/*
 * Builds native records by hand at the offsets that Types.cs and Records.cs give, calls the
 * Module1 helpers on them and reads the results back by offset. The helpers at the top hand out
 * zeroed blocks, NUL-terminated ASCII text and empty strings. Expected values are worked out from
 * the record layouts.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

// The 007 helpers with 005's record, on native memory from Module1.@new (below 2 GB, as the code needs).
public unsafe class NativeTests
{
    static uint New(int size)
    {
        void* block = Module1.@new((uint)size);
        new Span<byte>(block, size).Clear();
        return (uint)block;
    }

    /// <summary>
    /// The block has one spare byte, already zero, which ends the text.
    /// </summary>
    static uint Chars(string text)
    {
        uint block = New(text.Length + 1);
        Encoding.ASCII.GetBytes(text).CopyTo(new Span<byte>((void*)block, text.Length));
        return block;
    }

    static string Text(sbyte* chars) => new string(chars);

    /// <summary>
    /// Capacity 15 with size 0 is the empty inline state, so short assignments stay inside the
    /// 24-byte record.
    /// </summary>
    static uint NewString()
    {
        uint text = New(24);
        *(int*)(text + 20) = 15;
        return text;
    }

    [Fact]
    public void PeakDiskAndNicLoad()
    {
        // Disk records are 16 bytes and NIC records 12, so disk[4] and nic[4] fall in the second
        // record; the expected peaks fit each record's two floats summed, 0.10 + 0.25 as 35
        // percent and 0.5 + 4.5 = 5, beating 10 and 3.5.
        uint disks = New(20), nics = New(20);
        *(int*)(disks + 4) = (int)New(32);
        *(int*)(disks + 8) = 2;
        float* disk = (float*)*(int*)(disks + 4);
        (disk[0], disk[1], disk[4], disk[5]) = (0.10f, 0.25f, 0.05f, 0.05f);
        *(int*)(nics + 4) = (int)New(24);
        *(int*)(nics + 8) = 2;
        float* nic = (float*)*(int*)(nics + 4);
        (nic[1], nic[2], nic[4], nic[5]) = (1.5f, 2.0f, 0.5f, 4.5f);
        Assert.Equal(35f, Module1.GetMaxDiskBusyPercent(null, (DiskArray*)disks), 4);
        Assert.Equal(5f, Module1.GetMaxNicLoad(null, (NicArray*)nics), 4);
    }

    [Fact]
    public void StatQueueGrowsAndAverages()
    {
        StatQueue* queue = Module1.InitStatQueue((StatQueue*)New(12));
        Assert.Equal(-1f, Module1.GetAverageStat(null, queue, 0));
        uint item = New(12);
        // The one item buffer is refilled each round, so the queue has to keep copies.
        for (int i = 1; i <= 20; i++)
        {
            Module1.InitTime((ATL.CTime*)item, 1000 + i);
            *(float*)(item + 8) = i;
            Module1.PushStat(queue, (STAT_ITEM*)item);
        }
        Assert.Equal(20u, Module1.GetStatCount(queue));
        Assert.Equal(1001L, *(long*)Module1.GetFirstStat(queue));
        Assert.Equal(20f, *(float*)((uint)Module1.GetLastStat(queue) + 8));
        // (1 + 2 + ... + 20) / 20 = 210 / 20 = 10.5, while a 21-reading window is longer than the
        // queue and gives -1.
        Assert.Equal(10.5f, Module1.GetAverageStat(null, queue, 20));
        Assert.Equal(-1f, Module1.GetAverageStat(null, queue, 21));
    }

    [Fact]
    public void AlertMapFindsItsNodesAndListNodesAllocate()
    {
        // A tree of keys 5 < 10, as map nodes from the code's own node holder.
        uint holder = New(8);
        uint Node(uint key, bool nil)
        {
            Module1.InitNodeHolder((AlertMapNodeHolder*)holder, null);
            Module1.AllocateNodeHolder((AlertMapNodeHolder*)holder);
            uint node = (uint)Module1.ReleaseNodeHolder((AlertMapNodeHolder*)holder);
            new Span<byte>((void*)node, 44).Clear();
            *(sbyte*)(node + 13) = (sbyte)(nil ? 1 : 0);
            *(uint*)(node + 16) = key;
            return node;
        }
        // The head is the nil node, and its parent slot holds the root 10. FindMapNode looking for
        // 5 passes 10 (not below 5, found = 10, go left), then 5 (found = 5, then nil) and keeps
        // 5. Looking for 7 it sets found = 10, goes right from 5 since 5 < 7, meets nil, and since
        // 7 < 10 it returns the head.
        uint head = Node(0, true), ten = Node(10, false), five = Node(5, false);
        *(int*)(head + 4) = (int)ten;
        (*(int*)ten, *(int*)(ten + 4), *(int*)(ten + 8)) = ((int)five, (int)head, (int)head);
        (*(int*)five, *(int*)(five + 4), *(int*)(five + 8)) = ((int)head, (int)ten, (int)head);
        *(int*)(five + 20) = 77;
        uint map = New(8), iterator = New(4);
        *(int*)map = (int)head;
        uint key = 5;
        // The pair sits at node offset 16 with its record at pair offset 4, so the 77 written at
        // five + 20 is what GetMapValue reaches.
        Module1.FindMapEntry((AlertMap*)map, (AlertMapIterator*)iterator, &key);
        Assert.Equal(77, *(int*)((uint)Module1.GetMapValue((AlertMapIterator*)iterator) + 4));
        key = 7;
        Assert.Equal((int)head, *(int*)Module1.FindMapEntry((AlertMap*)map, (AlertMapIterator*)iterator, &key));

        // A map entry is copied whole, key and record.
        uint copy = New(28);
        Module1.InitAlertEntry((AlertEntry*)copy, (AlertPair*)(five + 16));
        Assert.Equal((5, 77), (*(int*)copy, *(int*)(copy + 4)));

        uint listHolder = New(8);
        Module1.InitListNodeHolder((AlertListNodeHolder*)listHolder, null);
        Module1.AllocateListNodeHolder((AlertListNodeHolder*)listHolder);
        Assert.NotEqual(0, *(int*)(listHolder + 4));
    }

    [Fact]
    public void StringsGrowOntoTheHeapAndCharsCompare()
    {
        StdString* text = (StdString*)NewString();
        Module1.AssignString(text, (sbyte*)Chars("short"));
        Assert.Equal(("short", 15), (Text(Module1.GetStringData(text)), *(int*)((uint)text + 20)));
        string longText = "a string longer than fifteen chars";
        // The 34 chars are more than 15, so AssignChars moves them to the heap with capacity
        // max(34 | 15, 15 + 7) = 47.
        Module1.AssignString(text, (sbyte*)Chars(longText));
        Assert.Equal(longText, Text(Module1.GetStringData(text)));
        Assert.Equal(longText.Length, *(int*)((uint)text + 16));
        Assert.True(*(int*)((uint)text + 20) >= longText.Length);

        sbyte high = unchecked((sbyte)0xE9);
        // 0xE9 is -23 as a signed char, so the 233 comes from reading it unsigned.
        Assert.Equal(233, Module1.CharToInt(&high));
        Assert.Equal(5u, Module1.StringLength((sbyte*)Chars("hello")));
    }

    [Fact]
    public void CrtAndHresultErrorsMapToExceptions()
    {
        uint destination = Chars("xxxx"), source = Chars("abcdefgh");
        Module1.CheckedCopy((void*)destination, 4, (void*)source, 3);
        Assert.Equal("abcx", Text((sbyte*)destination));
        // Eight bytes into four makes memcpy_s clear the destination and return 34, which surfaces
        // as ArgumentException and leaves an empty string; a null source clears it too and returns
        // 22.
        Assert.Throws<ArgumentException>(() => Module1.CheckedCopy((void*)destination, 4, (void*)source, 8));
        Assert.Equal("", Text((sbyte*)destination));
        Assert.Throws<ArgumentException>(() => Module1.CheckedCopy((void*)destination, 4, null, 2));

        Assert.Equal(80, Module1.AfxCrtErrorCheck(80));
        Assert.Throws<OutOfMemoryException>(() => Module1.AfxCrtErrorCheck(12));
        Assert.Throws<ArgumentException>(() => Module1.AfxCrtErrorCheck(1));
        Assert.Throws<OutOfMemoryException>(() => Module1.CheckError(unchecked((int)0x8007000E)));
        Assert.Equal(unchecked((int)0x80004005), Assert.Throws<COMException>(() => Module1.CheckError(unchecked((int)0x80004005))).HResult);
        // Win32 code 5 gains the failure bit and facility 7, giving 0x80070005.
        Assert.Equal(unchecked((int)0x80070005), Module1.HRESULT_FROM_WIN32(5));
        Assert.Equal(0, Module1.HRESULT_FROM_WIN32(0));
    }

    [Fact]
    public void AtlTimeValues()
    {
        uint time = New(8);
        // ((1 * 24 + 2) * 60 + 3) * 60 + 4 = 93784 seconds, stored as 64 bits at offset 0.
        Assert.Equal(((1 * 24 + 2) * 60 + 3) * 60 + 4L, *(long*)Module1.InitTimeSpan((ATL.CTimeSpan*)time, 1, 2, 3, 4));
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Assert.InRange(*(long*)Module1.InitCurrentTime((ATL.CTime*)time), now - 5, now + 5);
    }

    [Fact]
    public void StringArrayAddsCopiesAndRemovesAll()
    {
        CStringArray* array = (CStringArray*)New(20);
        uint cstring = New(4);
        *(int*)cstring = (int)Chars("second");
        Assert.Equal(0, Module1.AddString(array, (sbyte*)Chars("first")));
        Assert.Equal(1, Module1.AddString(array, (ATL.CString*)cstring));
        int* data = (int*)*(int*)((uint)array + 4);
        // SetAtGrow stores a heap copy, so the element is not the CString's own pointer.
        Assert.NotEqual(*(int*)cstring, data[1]);
        Assert.Equal(("first", "second"), (Text((sbyte*)data[0]), Text((sbyte*)data[1])));
        Module1.RemoveAllStrings(array);
        Assert.Equal((0, 0), (*(int*)((uint)array + 4), *(int*)((uint)array + 8)));
    }

    [Fact]
    public void ArchiveReadsWholeOrThrowsEndOfFile()
    {
        uint archive = New(36), buffer = Chars("abcdef"), target = New(8);
        (*(int*)(archive + 24), *(int*)(archive + 28), *(int*)(archive + 32)) = (1, (int)buffer, (int)buffer + 6);
        Assert.Equal(0, Module1.IsStoring((CArchive*)archive));
        Module1.EnsureRead((CArchive*)archive, (void*)target, 4);
        Assert.Equal("abcd", Text((sbyte*)target));
        // Only 2 bytes are left for a request of 4, and that short read throws end of file, cause
        // 3.
        Assert.Equal(3, Assert.Throws<CArchiveException>(() => Module1.EnsureRead((CArchive*)archive, (void*)target, 4)).m_cause);
    }

    [Fact]
    public void AppRestartFlagsAndMessageMap()
    {
        uint app = New(176);
        *(int*)(app + 172) = 0x21;
        // 0x21 holds both bits asserted here: 0x20 comes back as is, 0x01 reads as 1, and the
        // autosave bit is clear.
        Assert.Equal(0x20, Module1.RestoresAutosavedFilesAtRestart((CWinApp*)app));
        Assert.Equal(1, Module1.SupportsRestartManager((CWinApp*)app));
        Assert.Equal(0, Module1.AutosavesAtRestart((CWinApp*)app));
        AFX_MSGMAP* map = Module1.GetMessageMap((CLV_PerformanceModuleApp*)app);
        Assert.True(map == Module1.GetMessageMap((CLV_PerformanceModuleApp*)app));
        Assert.True(new Span<byte>((void*)*(int*)((uint)map + 4), 24).IndexOfAnyExcept((byte)0) < 0);
    }

    [Fact]
    public void ExceptionTextsInlineAndOnTheHeap()
    {
        // Each string's capacity sits 20 bytes into it, at 4 + 20 and 28 + 20.
        uint exception = New(52);
        *(int*)(exception + 24) = 15;
        *(int*)(exception + 48) = 15;
        Module1.AssignString((StdString*)(exception + 4), (sbyte*)Chars("disk full"));
        Module1.AssignString((StdString*)(exception + 28), (sbyte*)Chars("the disk C: has no free space left"));
        // The message stays inline and the 34-char detail goes to the heap, so the getters handle
        // both layouts.
        Assert.Equal("disk full", Text(Module1.GetExceptionMessage((LV_Exception*)exception)));
        Assert.Equal("the disk C: has no free space left", Text(Module1.GetExceptionDetail((LV_Exception*)exception)));
    }

    [Fact]
    public void StreamPutBackOffsetsAndOpenModes()
    {
        // gptr points at c, so b is the char before it.
        uint buffer = New(64), chars = Chars("abc");
        (*(int*)(buffer + 4), *(int*)(buffer + 8), *(int*)(buffer + 60)) = ((int)chars, (int)chars + 2, 2);
        Assert.Equal('b', Module1.PutBackChar((FileBuffer*)buffer, 'b'));
        Assert.Equal((int)chars + 1, *(int*)(buffer + 8));
        // A differing x is refused while the mode word is 2. Once the word is 0, x is written over
        // the a; after that gptr is at eback, so y gives -1.
        Assert.Equal(-1, Module1.PutBackChar((FileBuffer*)buffer, 'x'));
        *(int*)(buffer + 60) = 0;
        Assert.Equal('x', Module1.PutBackChar((FileBuffer*)buffer, 'x'));
        Assert.Equal("xbc", Text((sbyte*)chars));
        Assert.Equal(-1, Module1.PutBackChar((FileBuffer*)buffer, 'y'));

        uint position = New(16);
        (*(long*)position, *(long*)(position + 8)) = (100, 5);
        Assert.Equal(105, Module1.GetStreamOffset((StreamPosition*)position));
        Assert.Equal(2, Module1.TranslateOpenMode(1));
        Assert.Equal(4 | 8 | 0x10, Module1.TranslateOpenMode(2 | 4 | 8));
    }

    [Fact]
    public void MemoryComesFromBelowTwoGigabytesAndIsReused()
    {
        // 40 is already a multiple of 8, so delete pushes the block on the 40-byte stack and the
        // next @new(40) pops it; the placement forms return the pointer they get.
        void* block = Module1.@new(40);
        Assert.InRange((ulong)block, 1ul, 0x7FFFFFFFul);
        Module1.delete(block, 40);
        Assert.True(block == Module1.@new(40));
        Assert.True(block == Module1.@new(64, block));
        Assert.True(block == Module1.@new(64, block, new aa.__clr_placement_new_t()));
        Assert.InRange((ulong)Module1.AllocateAligned(1 << 20), 1ul, 0x7FFFFFFFul);
    }

    [Fact]
    public void AccountRecordIsWipedOnDestruction()
    {
        // All 32 bytes start as 0xAB; afterwards byte 28 still holds it, so the wipe stays inside
        // the record.
        uint account = New(32);
        new Span<byte>((void*)account, 32).Fill(0xAB);
        WifiManNew64.tagWMIACCOUNT.Destruct((WifiManNew64.tagWMIACCOUNT*)account);
        Assert.True(new Span<byte>((void*)account, 28).IndexOfAnyExcept((byte)0) < 0);
        Assert.Equal(0xAB, *(byte*)(account + 28));
    }
}

/*
 * Pins Module1's native helpers with fixed inputs and expected results and needs no server: two
 * hashes, buffer mode mapping, aligned allocation, string resize and ordering, vector growth and
 * size checks, and two JSON helpers. Strings and vectors are laid out by hand in stack memory and
 * passed to the native functions as typed pointers, so the offsets read here must match those
 * layouts.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

// The rules Module1's jobs rest on that need no server: its hashes, and the C++ runtime pieces
// under its strings, lists and start-up.
public unsafe class RuntimeTests
{
    /// <summary>
    /// The block is reset to an empty string before appending, since stack memory starts with
    /// arbitrary contents.
    /// </summary>
    static std.basic_string* NewString(byte* block, string text)
    {
        var p = (std.basic_string*)block;
        Module1.ResetString(p);
        var bytes = Encoding.ASCII.GetBytes(text);
        fixed (byte* b = bytes) Module1.AppendChars(p, (sbyte*)b, (uint)bytes.Length);
        return p;
    }

    /// <summary>
    /// Takes the length from offset 16 rather than stopping at a zero, so embedded zeros are kept.
    /// </summary>
    static string Text(std.basic_string* p) => new string(Module1.GetStringData((std._String_val*)p), 0, *(int*)((byte*)p + 16), Encoding.ASCII);

    [Fact]
    public void Hashes()
    {
        // A null first argument shows that neither hash needs a user record.
        Assert.Equal("TRhjIcGn8PNUspfokUqyQA==", Module1.HashValue(null, "hola"));
        Assert.Equal("c74a3276c7e3cbbf386b6332e627989dfc851c00", Module1.HashSha1(null, "a|b|c"));
    }

    [Fact]
    public void GetBufferState_MapsModeBits()
    {
        // Each input is a set of mode bits; the combined inputs check that several bits are mapped
        // in one call.
        Assert.Equal(6, Module1.GetBufferState(0));
        Assert.Equal(0, Module1.GetBufferState(3));
        Assert.Equal(2 | 8, Module1.GetBufferState(1 | 8));
        Assert.Equal(4 | 16, Module1.GetBufferState(2 | 4));
    }

    [Fact]
    public void AllocateAligned_Aligns32AndStoresBase()
    {
        var p = (byte*)Module1.AllocateAligned(5000);
        uint raw = *(uint*)(p - 4);
        Assert.Equal(0, (long)p & 31);
        // The base address is stored in 32 bits, so the pointer must fit in them.
        Assert.True((long)p < int.MaxValue);
        // The base sits 4 to 35 bytes below the result: 4 for the stored address plus up to 31 for
        // alignment, which is why the free passes 5000 + 35.
        Assert.InRange((long)p - raw, 4, 35);
        Module1.delete((void*)raw, 5035);
    }

    [Fact]
    public void ResizeString_ShrinksAndGrows()
    {
        byte* block = stackalloc byte[24];
        var p = NewString(block, "abc");
        Module1.ResizeString(p, 1, 0);
        Assert.Equal("a", Text(p));
        // Shrinking writes a terminating zero after the new last character.
        Assert.Equal(0, Module1.GetStringData((std._String_val*)p)[1]);
        Module1.ResizeString(p, 20, (sbyte)'z');
        Assert.Equal("a" + new string('z', 19), Text(p));
        // Capacity at offset 20 has grown to at least the new length of 20, and the text no longer
        // lives inside the block.
        Assert.True(*(int*)((byte*)p + 20) >= 20);
        Assert.NotEqual((long)block, (long)Module1.GetStringData((std._String_val*)p));
        Module1.DeallocateString(p);
    }

    [Fact]
    public void StringsOrderByBytesAndLength_WithEmbeddedZeros()
    {
        byte* l = stackalloc byte[24], r = stackalloc byte[24], s = stackalloc byte[24];
        var left = (std.dq*)NewString(l, "a\0b");
        var right = (std.dq*)NewString(r, "a\0c");
        var shorter = (std.dq*)NewString(s, "a\0");
        // Comparison runs over every byte, past the zero, and a string that is a prefix of the
        // other is the lesser.
        Assert.True(Module1.LessThan(left, right));
        Assert.False(Module1.LessThan(right, left));
        Assert.True(Module1.LessThan(shorter, left));
        Assert.False(Module1.LessThan(left, left));
    }

    [Fact]
    public void VectorGrowth_TakesHalfAgainOrTheRequestedSize()
    {
        int* v = stackalloc int[3];
        // Begin, last and end pointers: size 0, and capacity 160 / 16 = 10 elements.
        v[0] = 0x1000; v[1] = 0x1000; v[2] = 0x1000 + 10 * 16;
        // Growth is capacity plus half, 10 + 5 = 15, unless the request is larger, as 20 is.
        Assert.Equal(15u, Module1.CalculateGrowth((std.ne*)v, 12));
        Assert.Equal(20u, Module1.CalculateGrowth((std.ne*)v, 20));
    }

    [Fact]
    public void SizeGuards_ThrowPastTheirLimit()
    {
        // Each guard multiplies by its element size: 134217727 × 32 = 0xFFFFFFE0 still fits in 32
        // bits, and one more overflows, surfacing the native exception as SEHException.
        Assert.Equal(0xFFFFFFE0u, Module1.GetSizeOfN32(134217727u));
        Assert.Throws<SEHException>(() => Module1.GetSizeOfN32(134217728u));
        Assert.Equal(357913941u * 12u, Module1.GetSizeOfN12(357913941u));
        Assert.Throws<SEHException>(() => Module1.GetSizeOfN12(357913942u));
        Assert.Equal(536870911u * 8u, Module1.GetSizeOfN8(536870911u));
        Assert.Throws<SEHException>(() => Module1.GetSizeOfN8(536870912u));
        Assert.Equal(178956970u * 24u, Module1.GetSizeOfN24(178956970u));
        Assert.Throws<SEHException>(() => Module1.GetSizeOfN24(178956971u));
        Assert.Throws<SEHException>(() => { Module1.Allocate((std.oi*)null, 268435456u); });
        // A zero count allocates nothing and returns null.
        Assert.True(Module1.Allocate((std.oi*)null, 0) == null);
    }

    [Fact]
    public void Resize_ShrinksFillsWithinCapacityAndReallocates()
    {
        int* v = stackalloc int[3];
        // Three zero pointers make an empty vector.
        v[0] = v[1] = v[2] = 0;
        uint seven = 7, nine = 9;
        Module1.Resize((std.rh*)v, 3, &seven);
        Assert.Equal(3u, Module1.Size((std.rh*)v));
        Module1.Resize((std.rh*)v, 1, &nine);
        Assert.Equal(1u, Module1.Size((std.rh*)v));
        Module1.Resize((std.rh*)v, 3, &nine);
        // Growing again keeps the surviving 7 and fills the two new slots with 9.
        Assert.Equal(new uint[] { 7, 9, 9 }, new[] { *Module1.ElementAt((std.rh*)v, 0), *Module1.ElementAt((std.rh*)v, 1), *Module1.ElementAt((std.rh*)v, 2) });
    }

    [Fact]
    public void JsonContainerTagsAndIteratorStart()
    {
        byte* value = stackalloc byte[16];
        // In nlohmann's value kinds, tags 1 and 2 are object and array, while 0, 3 and 5 are null,
        // string and integer.
        foreach (byte tag in new byte[] { 1, 2 }) { value[0] = tag; Assert.True(Module1.IsStructured((nlohmann.json_abi_v3_11_3.ln*)value)); }
        foreach (byte tag in new byte[] { 0, 3, 5 }) { value[0] = tag; Assert.False(Module1.IsStructured((nlohmann.json_abi_v3_11_3.ln*)value)); }
        int iterator = 0;
        Module1.ConstructIterator((nlohmann.json_abi_v3_11_3.detail.primitive_iterator_t*)&iterator);
        // A new primitive iterator starts at the smallest value of its 32-bit difference type.
        Assert.Equal(int.MinValue, iterator);
    }
}

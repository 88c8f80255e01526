// Stand-ins for the C++ runtime, standard library and nlohmann::json pieces that the decompiled
// Module1 calls but that the native half of the mixed-mode library would link in. Strings follow
// the x86 layout the code reads (inline buffer or pointer at 0, size at 16, capacity at 20);
// vectors are [first, last, end] as 32-bit pointers. The json parser's own steps are plain: no
// job reaches it, and its real work would outgrow every caller.
using System;
using System.Runtime.InteropServices;
using nlohmann.json_abi_v3_11_3;

internal partial class Module1
{
    // C runtime startup and exit state.
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_m;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_m;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __exit_list_size;
    internal static bool startupFlag;
    internal static bool initializedPerProcess;
    internal static bool initializedNativeFromCctor;
    internal static bool initializedNative;
    internal static int domainCount;
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;
    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;

    /// <summary>Runs the app domain's exit list, last registered first, then empties it.</summary>
    internal static unsafe void _app_exit_callback()
    {
        RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
    }

    /// <summary>Runs the process's exit list, last registered first, then empties it.</summary>
    internal static unsafe void _exit_callback()
    {
        RunExitList(ref __onexitbegin_m, ref __onexitend_m);
    }

    static unsafe void RunExitList(ref delegate*<void>* begin_e, ref delegate*<void>* end_e)
    {
        if (begin_e == null)
        {
            return;
        }
        delegate*<void>* begin = (delegate*<void>*)DecodePointer(begin_e);
        delegate*<void>* end = (delegate*<void>*)DecodePointer(end_e);
        while (--end >= begin)
        {
            if (*end != null)
            {
                (*end)();
            }
        }
        Marshal.FreeHGlobal(new IntPtr(begin));
        begin_e = null;
        end_e = null;
    }

    // The lock object lives behind a GC handle kept in lockHandle.
    internal static unsafe void AllocLockHandle(object value)
    {
        lockHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
    }

    internal static unsafe object GetLockObject()
    {
        return lockHandle == null ? null : GCHandle.FromIntPtr(new IntPtr(lockHandle)).Target;
    }

    internal static unsafe void FreeLockHandle()
    {
        if (lockHandle != null)
        {
            GCHandle.FromIntPtr(new IntPtr(lockHandle)).Free();
            lockHandle = null;
        }
    }

    /// <summary>The module has a per-process part of the start-up to run: here, while the native part has not run yet.</summary>
    internal static bool HasPerProcess()
    {
        return !isNativeInitialized;
    }

    /// <summary>The module has a native part of the start-up to run: here, when it is safe for managed code.</summary>
    internal static bool HasNative()
    {
        return __scrt_is_safe_for_managed_code();
    }

    /// <summary>The default domain needs no native set-up here.</summary>
    internal static void InitializeDefaultDomainNative()
    {
    }

    /// <summary>Runs the start-up stages in order; each sets its own failure message first.</summary>
    internal static unsafe void RunInitializationStages(CrtImplementationDetails.LanguageSupport* p)
    {
        InitializeDefaultDomain(p);
        InitializeUninitializer(p);
        isInitialized = 1;
    }

    /// <summary>The last domain has left: the process's exit work runs.</summary>
    internal static unsafe void UninitializeDefaultDomain()
    {
        ProcessExitCallback(null);
    }

    /// <summary>std::bad_array_new_length, as a C++ exception reaches managed code.</summary>
    internal static void ThrowBadArrayNewLength()
    {
        throw new SEHException("bad array new length");
    }

    /// <summary>std::length_error for a map or set past its maximum size.</summary>
    internal static void ThrowMapSetTooLong()
    {
        throw new SEHException("map/set too long");
    }

    /// <summary>Frees a block from AllocateChars, through the aligned path for 4096 bytes or more.</summary>
    internal static unsafe void DeallocateChars(void* _Ptr, uint _Count)
    {
        if (_Count >= 4096)
        {
            _Ptr = (void*)*((uint*)((byte*)_Ptr - 4));
        }
        delete(_Ptr, _Count);
    }

    /// <summary>A string's characters: the inline buffer while the capacity is 15 or less, else the pointer at 0.</summary>
    internal static unsafe sbyte* GetStringData(std._String_val* p)
    {
        return *((int*)((byte*)p + 20)) <= 15 ? (sbyte*)p : (sbyte*)*(int*)p;
    }

    internal static unsafe sbyte* GetStringData(std.fh* p)
    {
        return GetStringData((std._String_val*)p);
    }

    /// <summary>
    /// New capacity of a growing string or vector: half again the old one, at least the requested
    /// size, and the maximum when either would pass it.
    /// </summary>
    static uint CalculateGrowth(uint capacity, uint requested, uint max)
    {
        if (requested > max || capacity > max - capacity / 2)
        {
            return max;
        }
        return Math.Max(requested, capacity + capacity / 2);
    }

    /// <summary>Makes room for _Count more characters, growing by half the capacity, and returns where they go.</summary>
    static unsafe sbyte* GrowString(std.basic_string* p, uint _Count)
    {
        uint size = *(uint*)((byte*)p + 16);
        uint capacity = *(uint*)((byte*)p + 20);
        uint max = GetMaxSize(p);
        if (_Count > max - size)
        {
            throw new SEHException("string too long");
        }
        uint newSize = size + _Count;
        if (newSize > capacity)
        {
            uint newCapacity = CalculateGrowth(capacity, newSize | 15, max);
            sbyte* old = GetStringData((std._String_val*)p);
            sbyte* chars = AllocateChars((std.am*)p, newCapacity + 1);
            Buffer.MemoryCopy(old, chars, size, size);
            if (capacity > 15)
            {
                DeallocateChars(old, capacity + 1);
            }
            *(int*)p = (int)chars;
            *(uint*)((byte*)p + 20) = newCapacity;
        }
        *(uint*)((byte*)p + 16) = newSize;
        sbyte* data = GetStringData((std._String_val*)p);
        data[newSize] = 0;
        return data + size;
    }

    /// <summary>Appends _Count characters; they may lie inside the string itself.</summary>
    internal static unsafe std.basic_string* AppendChars(std.basic_string* p, sbyte* _Ptr, uint _Count)
    {
        byte[] copy = new byte[_Count];
        Marshal.Copy(new IntPtr(_Ptr), copy, 0, (int)_Count);
        Marshal.Copy(copy, 0, new IntPtr(GrowString(p, _Count)), (int)_Count);
        return p;
    }

    /// <summary>Appends _Count copies of _Ch.</summary>
    internal static unsafe std.basic_string* AppendChars(std.basic_string* p, uint _Count, sbyte _Ch)
    {
        sbyte* where = GrowString(p, _Count);
        for (uint i = 0; i < _Count; i++)
        {
            where[i] = _Ch;
        }
        return p;
    }

    internal static unsafe std.dq* AppendChars(std.dq* p, sbyte* _Ptr, uint _Count)
    {
        return (std.dq*)AppendChars((std.basic_string*)p, _Ptr, _Count);
    }

    /// <summary>Frees a string's own buffer and leaves it empty.</summary>
    internal static unsafe void DeallocateString(std.basic_string* p)
    {
        uint capacity = *(uint*)((byte*)p + 20);
        if (capacity > 15)
        {
            DeallocateChars((void*)*(int*)p, capacity + 1);
        }
        ResetString(p);
    }

    /// <summary>Makes p an empty string, then copies _Right's contents into it.</summary>
    internal static unsafe std.basic_string* CopyString(std.basic_string* p, std.basic_string* _Right)
    {
        ResetString(p);
        return AppendChars(p, GetStringData((std._String_val*)_Right), *(uint*)((byte*)_Right + 16));
    }

    internal static unsafe std.dq* CopyString(std.dq* p, std.dq* _Right)
    {
        return (std.dq*)CopyString((std.basic_string*)p, (std.basic_string*)_Right);
    }

    /// <summary>The string stream's own parts belong to the C++ library, which frees them.</summary>
    internal static unsafe void DestroyStringStreamParts(std.basic_stringstream* p)
    {
    }

    /// <summary>Three-way comparison of two byte ranges, shorter first on a common prefix.</summary>
    internal static unsafe int CompareBytes(sbyte* _Left, uint _Left_size, sbyte* _Right, uint _Right_size)
    {
        uint common = _Left_size < _Right_size ? _Left_size : _Right_size;
        for (uint i = 0; i < common; i++)
        {
            if ((byte)_Left[i] != (byte)_Right[i])
            {
                return (byte)_Left[i] < (byte)_Right[i] ? -1 : 1;
            }
        }
        return _Left_size < _Right_size ? -1 : (_Left_size > _Right_size ? 1 : 0);
    }

    /// <summary>Allocates _Bytes bytes the way the standard allocator does.</summary>
    static unsafe byte* AllocateBytes(uint _Bytes)
    {
        return Allocate((std.me*)null, _Bytes);
    }

    /// <summary>Largest element count of a vector of 16-byte json values.</summary>
    internal static unsafe uint MaxSize(std.ne* b)
    {
        return 268435455u;
    }

    /// <summary>Maximum size of a json value that is not a container: 0 for null, else 1.</summary>
    internal static unsafe uint Size(ln* b)
    {
        return *(byte*)b == 0 ? 0u : 1u;
    }

    internal static unsafe char* Allocate(std.fk* _Al, uint _Count)
    {
        if (_Count > 2147483647u)
        {
            ThrowBadArrayNewLength();
        }
        return (char*)AllocateBytes(_Count * 2u);
    }

    internal static unsafe void CopyMemmove(byte* _First, byte* _Last, byte* _Dest)
    {
        long count = (long)((nint)_Last - (nint)_First);
        Buffer.MemoryCopy(_First, _Dest, count, count);
    }

    /// <summary>vector&lt;char&gt;: stores the value in the spare capacity at the end.</summary>
    internal static unsafe sbyte* EmplaceBackWithUnusedCapacity(std.qj* b, sbyte* _Val)
    {
        sbyte* where = (sbyte*)*(int*)((nint)b + 4);
        *where = *_Val;
        *(int*)((nint)b + 4) = (int)(where + 1);
        return where;
    }

    /// <summary>vector&lt;char&gt;: reallocates with half again the capacity and inserts the value at _Where.</summary>
    internal static unsafe sbyte* EmplaceReallocate(std.qj* b, uint _Where, sbyte* _Val)
    {
        sbyte* first = (sbyte*)*(int*)b;
        uint size = (uint)(*(int*)((nint)b + 4) - *(int*)b);
        uint capacity = (uint)(*(int*)((nint)b + 8) - *(int*)b);
        uint offset = (uint)((sbyte*)_Where - first);
        if (size == 2147483647u)
        {
            throw new SEHException("vector too long");
        }
        uint newCapacity = CalculateGrowth(capacity, size + 1, 2147483647u);
        sbyte* buffer = (sbyte*)AllocateBytes(newCapacity);
        Buffer.MemoryCopy(first, buffer, offset, offset);
        buffer[offset] = *_Val;
        Buffer.MemoryCopy(first + offset, buffer + offset + 1, size - offset, size - offset);
        if (first != null)
        {
            DeallocateChars(first, capacity);
        }
        *(int*)b = (int)buffer;
        *(int*)((nint)b + 4) = (int)(buffer + size + 1);
        *(int*)((nint)b + 8) = (int)(buffer + newCapacity);
        return buffer + offset;
    }

    /// <summary>vector&lt;unsigned&gt;: reallocates for _Newsize, filling the new slots with *_Val.</summary>
    internal static unsafe void ResizeReallocate(std.rh* b, uint _Newsize, uint* _Val)
    {
        uint* first = (uint*)*(int*)b;
        uint size = (uint)(*(int*)((nint)b + 4) - *(int*)b >> 2);
        uint capacity = (uint)(*(int*)((nint)b + 8) - *(int*)b >> 2);
        if (_Newsize > 1073741823u)
        {
            throw new SEHException("vector too long");
        }
        uint newCapacity = CalculateGrowth(capacity, _Newsize, 1073741823u);
        uint* buffer = (uint*)AllocateBytes(newCapacity * 4u);
        Buffer.MemoryCopy(first, buffer, size * 4L, size * 4L);
        UninitializedFill(buffer + size, _Newsize - size, _Val, (std.rm*)b);
        if (first != null)
        {
            DeallocateChars(first, capacity * 4);
        }
        *(int*)b = (int)buffer;
        *(int*)((nint)b + 4) = (int)(buffer + _Newsize);
        *(int*)((nint)b + 8) = (int)(buffer + newCapacity);
    }

    /// <summary>Fills _Count slots from _First with *_Val and returns the new end.</summary>
    internal static unsafe int UninitializedFill(uint* _First, uint _Count, uint* _Val, std.rm* _Al)
    {
        for (uint i = 0; i < _Count; i++)
        {
            _First[i] = *_Val;
        }
        return (int)(_First + _Count);
    }

    /// <summary>vector&lt;unsigned char&gt;: takes a copy of the bytes from *_First to *_Last.</summary>
    internal static unsafe void ConstructN(std.lr* b, uint _Count, byte** _First, byte** _Last)
    {
        if (_Count == 0)
        {
            return;
        }
        byte* buffer = AllocateBytes(_Count);
        CopyMemmove((byte*)*(int*)_First, (byte*)*(int*)_Last, buffer);
        *(int*)b = (int)buffer;
        *(int*)((nint)b + 4) = (int)(buffer + _Count);
        *(int*)((nint)b + 8) = (int)(buffer + _Count);
    }

    /// <summary>vector&lt;T*&gt;: appends one pointer, growing by half the capacity when full.</summary>
    internal static unsafe void EmplaceOneAtBack(std.qn* b, void** _Val)
    {
        int last = *(int*)((nint)b + 4);
        if (last == *(int*)((nint)b + 8))
        {
            uint size = (uint)(last - *(int*)b >> 2);
            uint newCapacity = CalculateGrowth(size, size + 1, 1073741823u);
            int* buffer = (int*)AllocateBytes(newCapacity * 4);
            Buffer.MemoryCopy((void*)*(int*)b, buffer, size * 4L, size * 4L);
            if (*(int*)b != 0)
            {
                DeallocateChars((void*)*(int*)b, (uint)(*(int*)((nint)b + 8) - *(int*)b));
            }
            *(int*)b = (int)buffer;
            *(int*)((nint)b + 8) = (int)(buffer + newCapacity);
            last = (int)(buffer + size);
        }
        *(int*)last = *(int*)_Val;
        *(int*)((nint)b + 4) = last + 4;
    }

    internal static unsafe void EmplaceBack(std.qn* b, void** _Val)
    {
        EmplaceOneAtBack(b, _Val);
    }

    /// <summary>vector&lt;bool&gt; iterator: moves _Off bits, across 32-bit words.</summary>
    internal static unsafe std.kh* Advance(std.kh* b, int _Off)
    {
        long bit = (long)*(int*)((nint)b + 4) + _Off;
        long words = bit >= 0 ? bit / 32 : (bit - 31) / 32;
        *(int*)b = (int)(*(int*)b + words * 4);
        *(int*)((nint)b + 4) = (int)(bit - words * 32);
        return b;
    }

    /// <summary>A map's head node: 56 bytes, linked to itself, black and marked as the end.</summary>
    internal static unsafe int BuyHeadNode(std.oj* _Al)
    {
        int node = (int)@new(56u);
        *(int*)node = node;
        *(int*)(node + 4) = node;
        *(int*)(node + 8) = node;
        *(byte*)(node + 12) = 1;
        *(byte*)(node + 13) = 1;
        return node;
    }

    /// <summary>Destroys a map node's pair: its key string, then its json value.</summary>
    internal static unsafe void DestroyNodeValue(std.nc* p, uint _Flags)
    {
        DeallocateString((std.basic_string*)p);
        Destroy((ln.json_value*)((nint)p + 32), *(nlohmann.json_abi_v3_11_3.detail.value_t*)((nint)p + 24));
    }

    // nlohmann::json string building: each piece is appended in order.
    static unsafe void AppendText(std.dq* @out, sbyte* text)
    {
        AppendChars(@out, text, ConcatLength(text));
    }

    static unsafe void AppendString(std.dq* @out, std.dq* str)
    {
        AppendChars(@out, GetStringData((std.fh*)str), *(uint*)((nint)str + 16));
    }

    internal static unsafe void ConcatInto(std.dq* @out, a.bz* b, std.dq* c)
    {
        AppendText(@out, (sbyte*)b);
        AppendString(@out, c);
    }

    internal static unsafe void ConcatInto(std.dq* @out, sbyte* b, std.dq* c, a.bp* e)
    {
        AppendText(@out, b);
        AppendString(@out, c);
        AppendText(@out, (sbyte*)e);
    }

    internal static unsafe uint ConcatLength(sbyte* e, std.dq* f, std.dq* i)
    {
        return ConcatLength(e) + *(uint*)((nint)f + 16) + *(uint*)((nint)i + 16);
    }

    internal static unsafe void ConcatInto(std.dq* @out, std.dq* b, std.dq* c)
    {
        AppendString(@out, b);
        AppendString(@out, c);
    }

    internal static unsafe void ConcatInto(std.dq* @out, a.jf* b)
    {
        AppendText(@out, (sbyte*)b);
    }

    internal static unsafe void ConcatInto(std.dq* @out, a.jf* b, std.dq* c, a.bp* e, std.dq* f, std.dq* i)
    {
        AppendText(@out, (sbyte*)b);
        AppendString(@out, c);
        AppendText(@out, (sbyte*)e);
        AppendString(@out, f);
        AppendString(@out, i);
    }

    // nlohmann::json values: a type tag in the first byte, the payload at offset 8.
    internal static unsafe void from_json(ln* j, MrLicResponse* val)
    {
        // The licence answer's fields are in no file: nothing is filled, so no licence is granted.
    }

    /// <summary>Reads a json string into val.</summary>
    internal static unsafe void from_json(ln* j, std.dq* val)
    {
        if (*(byte*)j != 3)
        {
            throw new SEHException("type must be string");
        }
        AssignString((std.basic_string*)val, (std.basic_string*)*(int*)((nint)j + 8));
    }

    /// <summary>Reads a json number or boolean into val.</summary>
    internal static unsafe void from_json(ln* j, int* val)
    {
        switch (*(byte*)j)
        {
            case 4:
                *val = *(byte*)((nint)j + 8);
                break;
            case 5:
            case 6:
                *val = (int)*(long*)((nint)j + 8);
                break;
            case 7:
                *val = (int)*(double*)((nint)j + 8);
                break;
            default:
                throw new SEHException("type must be number");
        }
    }

    /// <summary>Moves a json value into place at _Ptr, leaving the source null.</summary>
    internal static unsafe void ConstructInPlace(int _Ptr, ln* _Val)
    {
        *(long*)_Ptr = *(long*)_Val;
        *(long*)(_Ptr + 8) = *(long*)((nint)_Val + 8);
        *(long*)_Val = 0;
        *(long*)((nint)_Val + 8) = 0;
    }

    /// <summary>An input adapter over [first, last).</summary>
    internal static unsafe void InitializeInputAdapter(nlohmann.json_abi_v3_11_3.detail.kc* b, std.jg first, std.jg last)
    {
        *(int*)b = *(int*)&first;
        *(int*)((nint)b + 4) = *(int*)&last;
    }

    internal static unsafe void ConstructIterator(nlohmann.json_abi_v3_11_3.detail.so* it, ln* j)
    {
        *(int*)it = (int)j;
    }

    // Plain: the json parser's own steps.
    internal static unsafe void Destroy(ln.json_value* v, nlohmann.json_abi_v3_11_3.detail.value_t t) { }
    internal static unsafe void PushBack(std.jq* b, ln* _Val) { }
    internal static unsafe void SetBegin(nlohmann.json_abi_v3_11_3.detail.so* it) { }
    internal static unsafe void SetEnd(nlohmann.json_abi_v3_11_3.detail.so* it) { }
    internal static unsafe void HandleValue(nlohmann.json_abi_v3_11_3.detail.qm* b, std.dq* val) { }
    internal static unsafe void ConstructN(std.ne* b, uint _Count, ln** _First, ln** _Last) { }
}

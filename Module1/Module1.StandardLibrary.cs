/*
 * Helpers for text joining, vector and tree storage, and JSON token access, all working on raw
 * memory at fixed byte offsets where pointers are held as 32-bit values. Text is joined in two
 * passes: each ConcatLength overload totals the piece lengths, using the count at offset 16 of
 * each std.dq piece or a scan up to the zero byte of terminated text, and the matching ConcatInto
 * overload appends the same pieces in the same order through AppendChars, handing the tail to a
 * shorter overload. Vector-like objects keep begin, end and capacity pointers at offsets 0, 4 and
 * 8, and the size, resize, growth and allocation helpers turn pointer differences into element
 * counts by dividing by the element size. Backout records hold a start and a current end so that
 * the elements built so far can be destroyed or released. Many small members only return their
 * argument, zero a header or do nothing.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{

    internal static unsafe a.ck* cis(a.ck* _Arg)
	{
		return _Arg;
	}
	
    /// <summary>
    /// Measures arg by scanning to its zero byte, appends those bytes, then appends b using the
    /// count at offset 16, and passes c and e on to the three-argument overload for the rest.
    /// </summary>
    internal static unsafe void ConcatInto(std.dq* @out, a.ck* arg, std.dq* b, a.bz* c, std.dq* e)
	{
		a.ck* f = arg;
		// The test before the loop keeps empty text at zero length, because the do-while always
		// steps once. For "ab", f stops two bytes on, giving i = 2.
		if (*(sbyte*)arg != 0)
		{
			do
			{
				f = (a.ck*)((nint)f + 1);
			}
			while (*(sbyte*)f != 0);
		}
		int i = (int)((nint)f - (nint)arg);
		AppendChars(@out, (sbyte*)arg, (uint)i);
		AppendChars(@out, GetStringData((std.fh*)b), (uint)(*(int*)((nint)b + 16)));
		ConcatInto(@out, c, e);
	}
	
    /// <summary>
    /// Returns the byte count of cstr before its zero byte plus the count at offset 16 of b. For
    /// "abc" and a count of 5 it gives 8. No extra unit is added here, unlike the four-argument
    /// overload.
    /// </summary>
    internal static unsafe uint ConcatLength(sbyte* cstr, std.dq* b)
	{
		sbyte* c = cstr;
		if (*cstr != 0)
		{
			do
			{
				c = (sbyte*)((nint)c + 1);
			}
			while (*c != 0);
		}
		int e = (int)((nint)c - (nint)cstr);
		return (uint)(*(int*)((nint)b + 16) + e);
	}
	
    internal static unsafe a.jx* civ(a.jx* _Arg)
	{
		return _Arg;
	}
	
    /// <summary>
    /// Same scan-and-append as the five-argument overload, but it stops after b and passes nothing
    /// further on.
    /// </summary>
    internal static unsafe void ConcatInto(std.dq* @out, a.jx* arg, std.dq* b)
	{
		a.jx* c = arg;
		if (*(sbyte*)arg != 0)
		{
			do
			{
				c = (a.jx*)((nint)c + 1);
			}
			while (*(sbyte*)c != 0);
		}
		int e = (int)((nint)c - (nint)arg);
		AppendChars(@out, (sbyte*)arg, (uint)e);
		AppendChars(@out, GetStringData((std.fh*)b), (uint)(*(int*)((nint)b + 16)));
	}
	
    internal static unsafe void cix(std.jz* _First, std.jz* _Last)
	{
	}
	
    internal static unsafe std.fl* cja(std.fl* _Arg)
	{
		return _Arg;
	}
	
    internal static unsafe nlohmann.json_abi_v3_11_3.nt* cjd(nlohmann.json_abi_v3_11_3.nt* _Arg)
	{
		return _Arg;
	}
	
    internal static unsafe std.ne* cjg(std.ne* _Arg)
	{
		return _Arg;
	}
	
    internal static unsafe void cjh(std.nz* __unnamed000, std.ne* _Ptr, std.ne* b)
	{
		CopyConstructVector(_Ptr, b);
	}
	
    internal static unsafe std.oc* cjj(std.oc* _Arg)
	{
		return _Arg;
	}
	
    internal static unsafe void cjm(std.nb* __unnamed000, std.dq* _Ptr, std.dq* b)
	{
		CopyString(_Ptr, b);
	}
	
    /// <summary>
    /// Reads the requested count and allocates exactly that many elements; *_Count is left
    /// unchanged.
    /// </summary>
    internal static unsafe nlohmann.json_abi_v3_11_3.ln* AllocateAtLeast(std.oi* _Al, uint* _Count)
	{
		return Allocate(_Al, (uint)(*(int*)_Count));
	}
	
    internal static unsafe nlohmann.json_abi_v3_11_3.ln* cjp(nlohmann.json_abi_v3_11_3.ln** _It)
	{
		return (nlohmann.json_abi_v3_11_3.ln*)*(int*)_It;
	}
	
    /// <summary>
    /// Constructs the new element from c at the current end (offset 4), moves the end forward by
    /// one 16-byte element, and returns the old end, which is the new element's address. The caller
    /// must have checked that end and capacity differ.
    /// </summary>
    internal static unsafe nlohmann.json_abi_v3_11_3.ln* EmplaceBackWithUnusedCapacity(std.ne* b, nlohmann.json_abi_v3_11_3.ln* c)
	{
		ConstructInPlace(*(int*)((nint)b + 4), c);
		int e = *(int*)((nint)b + 4);
		int f = e;
		*(int*)((nint)b + 4) = e + 16;
		return (nlohmann.json_abi_v3_11_3.ln*)f;
	}
	
    /// <summary>
    /// Stores the new pointer in *_Val and returns the previous one; the Exchange overloads below
    /// follow the same pattern for other pointer types.
    /// </summary>
    internal static unsafe std.ni* Exchange(std.ni** _Val, std.ni** _New_val)
	{
		int b = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.ni*)b;
	}
	
    /// <summary>
    /// Destroys the value held 16 bytes into the node, then frees the node as a 56-byte block. This
    /// size must match the size used by Destroy(std.sf*).
    /// </summary>
    internal static unsafe void FreeNode(std.oj* _Al, std.ni* _Ptr)
	{
		DestroyNodeValue((std.nc*)((nint)_Ptr + 16), 0u);
		delete((void*)_Ptr, 56u);
	}
	
    internal static unsafe std.oc* Exchange(std.oc** _Val, void** _New_val)
	{
		int b = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.oc*)b;
	}
	
    internal static unsafe std.ne* Exchange(std.ne** _Val, void** _New_val)
	{
		int b = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.ne*)b;
	}
	
    internal static unsafe nlohmann.json_abi_v3_11_3.nt* Exchange(nlohmann.json_abi_v3_11_3.nt** _Val, void** _New_val)
	{
		int b = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (nlohmann.json_abi_v3_11_3.nt*)b;
	}
	
    /// <summary>
    /// The limit is the largest count whose product with 32 still fits in 32 bits: 134217727 * 32 =
    /// 4294967264, while one more would wrap past 4294967295. The 12-, 8- and 24-byte versions
    /// below use the same rule with their own element size.
    /// </summary>
    internal static uint GetSizeOfN32(uint _Count)
	{
		if (_Count > 134217727u)
		{
			ThrowBadArrayNewLength();
		}
		return _Count * 32u;
	}
	
    internal static uint GetSizeOfN12(uint _Count)
	{
		if (_Count > 357913941u)
		{
			ThrowBadArrayNewLength();
		}
		return _Count * 12u;
	}
	
    internal static uint GetSizeOfN8(uint _Count)
	{
		if (_Count > 536870911u)
		{
			ThrowBadArrayNewLength();
		}
		return _Count * 8u;
	}
	
    internal static unsafe std.ne* ckg(std.ne* _Val)
	{
		return _Val;
	}
	
    /// <summary>
    /// Copies both fields from _Right and then zeroes them there, so only b refers to what they
    /// pointed at.
    /// </summary>
    internal static unsafe void MoveFrom(std.oe* b, std.oe* _Right)
	{
		*(int*)b = *(int*)_Right;
		*(int*)((nint)b + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
	}
	
    internal static uint GetSizeOfN24(uint _Count)
	{
		if (_Count > 178956970u)
		{
			ThrowBadArrayNewLength();
		}
		return _Count * 24u;
	}
	
    internal static unsafe nlohmann.json_abi_v3_11_3.ln* ckj(nlohmann.json_abi_v3_11_3.ln* _Ptr)
	{
		return _Ptr;
	}
	
    internal static unsafe void cks(sbyte* _First, sbyte* _Last, std.fl* _Al)
	{
	}
	
    internal static unsafe byte* AllocateAtLeast(std.me* _Al, uint* _Count)
	{
		return Allocate(_Al, (uint)(*(int*)_Count));
	}
	
    internal static unsafe void cku(nlohmann.json_abi_v3_11_3.ln** _First, nlohmann.json_abi_v3_11_3.ln** _Last, std.rf* _Al)
	{
	}
	
    /// <summary>
    /// Sets the three fields at offsets 0, 4 and 8 to zero; the tag argument only selects this
    /// overload.
    /// </summary>
    internal static unsafe std.rl* ckv(std.rl* b, std._Zero_then_variadic_args_t __unnamed000)
	{
		*(int*)b = 0;
		*(int*)((nint)b + 4) = 0;
		*(int*)((nint)b + 8) = 0;
		return b;
	}
	
    internal static unsafe sbyte* ckw(sbyte* _Ptr)
	{
		return _Ptr;
	}
	
    internal static unsafe std.rm* ckx(std.rm* b, std.ri* __unnamed000)
	{
		return b;
	}
	
    internal static unsafe void ckz(uint* _First, uint* _Last, std.rm* _Al)
	{
	}
	
    internal static unsafe std.rp* cla(std.rp* b, std._One_then_variadic_args_t __unnamed000, std.rm* _Val1)
	{
		*(int*)b = 0;
		*(int*)((nint)b + 4) = 0;
		*(int*)((nint)b + 8) = 0;
		return b;
	}
	
    /// <summary>
    /// Adds _Off to the stored pointer, so each step moves one byte.
    /// </summary>
    internal static unsafe void Advance(std.jg* _Where, int _Off)
	{
		*(int*)_Where = *(int*)_Where + _Off;
	}
	
    internal static unsafe void clc(std.fl* __unnamed000, sbyte* _Ptr)
	{
	}
	
    internal static unsafe sbyte* cld(sbyte* _Arg)
	{
		return _Arg;
	}
	
    /// <summary>
    /// When the end (offset 4) differs from the capacity (offset 8) there is room, so the element
    /// is built in place. Otherwise EmplaceReallocate receives the end as the insertion position.
    /// </summary>
    internal static unsafe sbyte* EmplaceBack(std.qj* b, sbyte* c)
	{
		uint e = (uint)(*(int*)((nint)b + 4));
		if ((int)e != *(int*)((nint)b + 8))
		{
			return EmplaceBackWithUnusedCapacity(b, c);
		}
		return EmplaceReallocate(b, e, c);
	}
	
    internal static unsafe std.ku* clg(std.ku* _It)
	{
		return _It;
	}
	
    /// <summary>
    /// The iterators hold a 4-byte word pointer at offset 0 and a position within that word at
    /// offset 4. Whole words count 32 positions each, then the first offset is removed and the last
    /// is added. First (W, 5) and last (W+8, 3) give (8 &gt;&gt; 2) * 32 - 5 + 3 = 62.
    /// </summary>
    internal static unsafe int Distance(std.ku* _First, std.ku* _Last)
	{
		return (*(int*)_Last - *(int*)_First >> 2) * 32 - *(int*)((nint)_First + 4) + *(int*)((nint)_Last + 4);
	}
	
    internal static unsafe std.ku* cli(std.ku* _It, int _Off)
	{
		return _It;
	}
	
    internal static unsafe uint* clj(uint* _Ptr)
	{
		return _Ptr;
	}
	
    /// <summary>
    /// Works in 4-byte elements: c = (end - begin) &gt;&gt; 2. An equal size changes nothing. A
    /// smaller size only moves the end back, and a larger one either fills the new slots with *_Val
    /// within capacity or reallocates. With begin 1000 and end 1016, c is 4, and Resize to 2 sets
    /// the end to 1008.
    /// </summary>
    internal static unsafe void Resize(std.rh* b, uint _Newsize, uint* _Val)
	{
		uint c;
		int e;
		int f = *(int*)((nint)b + 4);
		e = *(int*)b;
		c = (uint)(f - e >> 2);
		if (_Newsize < c)
		{
			*(int*)((nint)b + 4) = (int)_Newsize * 4 + e;
		}
		else if (_Newsize > c)
		{
			// Capacity in elements is (capacity pointer - begin) >> 2; any size above it needs new
			// storage.
			if (_Newsize > (uint)(*(int*)((nint)b + 8) - e >> 2))
			{
				ResizeReallocate(b, _Newsize, _Val);
			}
			else
			{
				// UninitializedFill writes _Newsize - c copies of *_Val starting at the old end
				// and returns the new end, which is stored back at offset 4.
				uint* i = (uint*)((nint)f);
				*(int*)((nint)b + 4) = UninitializedFill(i, _Newsize - c, _Val, (std.rm*)((nint)b));
			}
		}
	}
	
    [SpecialName]
		internal static unsafe std.rm* clm(std.rm* b, std.rm* __unnamed000)
	{
		return b;
	}
	
    /// <summary>
    /// Makes the start equal to the current end so the tracked range becomes empty, then returns
    /// that end; a later DestroyBackout then destroys nothing.
    /// </summary>
    internal static unsafe nlohmann.json_abi_v3_11_3.ln* ReleaseBackout(std.sc* b)
	{
		int c = *(int*)((nint)b + 4);
		*(int*)b = c;
		return (nlohmann.json_abi_v3_11_3.ln*)c;
	}
	
    /// <summary>
    /// Walks from the start to the current end in 16-byte steps. For each element it passes the
    /// value at offset 8 and the tag byte at offset 0 to Destroy. An empty range does nothing
    /// because of the test before the loop.
    /// </summary>
    internal static unsafe void DestroyBackout(std.sc* b)
	{
		nlohmann.json_abi_v3_11_3.ln* c;
		nlohmann.json_abi_v3_11_3.ln* e = (nlohmann.json_abi_v3_11_3.ln*)*(int*)((nint)b + 4);
		c = (nlohmann.json_abi_v3_11_3.ln*)*(int*)b;
		if ((nint)c != (nint)e)
		{
			do
			{
				Destroy((nlohmann.json_abi_v3_11_3.ln.json_value*)((nint)c + 8), *(nlohmann.json_abi_v3_11_3.detail.value_t*)c);
				c = (nlohmann.json_abi_v3_11_3.ln*)((nint)c + 16);
			}
			while ((nint)c != (nint)e);
		}
	}
	
    /// <summary>
    /// Start and current end both begin at _Dest, so the range is empty; the allocator pointer is
    /// kept at offset 8.
    /// </summary>
    internal static unsafe std.sc* ConstructBackout(std.sc* b, nlohmann.json_abi_v3_11_3.ln* _Dest, std.oi* _Al_)
	{
		*(int*)b = (int)_Dest;
		*(int*)((nint)b + 4) = (int)_Dest;
		*(int*)((nint)b + 8) = (int)_Al_;
		return b;
	}
	
    internal static unsafe byte* ReleaseBackout(std.sd* b)
	{
		int c = *(int*)((nint)b + 4);
		*(int*)b = c;
		return (byte*)c;
	}
	
    internal static unsafe void cls(std.sd* b)
	{
	}
	
    internal static unsafe std.sd* ConstructBackout(std.sd* b, byte* _Dest, std.me* _Al_)
	{
		*(int*)b = (int)_Dest;
		*(int*)((nint)b + 4) = (int)_Dest;
		*(int*)((nint)b + 8) = (int)_Al_;
		return b;
	}
	
    /// <summary>
    /// Returns the pointer at offset 4 and clears that field, so Destroy(std.sf*) on the same
    /// object frees nothing afterwards.
    /// </summary>
    internal static unsafe std.ni* Release(std.sf* b)
	{
		int c = *(int*)((nint)b + 4);
		*(int*)((nint)b + 4) = 0;
		return (std.ni*)c;
	}
	
    /// <summary>
    /// Moves the field at offset 8 back by 4 bytes, which is one pointer slot, and always reports
    /// true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool clw(nlohmann.json_abi_v3_11_3.detail.qm* b)
	{
		*(int*)((nint)b + 8) = *(int*)((nint)b + 8) - 4;
		return true;
	}
	
    /// <summary>
    /// Same as clw: one 4-byte slot back at offset 8, and the result is always true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool cly(nlohmann.json_abi_v3_11_3.detail.qm* b)
	{
		*(int*)((nint)b + 8) = *(int*)((nint)b + 8) - 4;
		return true;
	}
	
    /// <summary>
    /// Forwards val to HandleValue and always reports true, whatever the handler did.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool cmb(nlohmann.json_abi_v3_11_3.detail.qm* b, std.dq* val)
	{
		HandleValue(b, val);
		return true;
	}
	
    internal static unsafe std.si* cmh(std.si* b)
	{
		*(int*)b = 0;
		*(int*)((nint)b + 4) = 0;
		*(int*)((nint)b + 8) = 0;
		return b;
	}
	
    internal static unsafe std.rf* cmi(std.rf* b)
	{
		return b;
	}
	
    /// <summary>
    /// Returns the address of the token text stored 44 bytes into the object, not a copy of it.
    /// </summary>
    internal static unsafe std.dq* GetTokenString(nlohmann.json_abi_v3_11_3.detail.pt* b)
	{
		return (std.dq*)((nint)b + 44);
	}
	
    internal static unsafe double GetNumberFloat(nlohmann.json_abi_v3_11_3.detail.pt* b)
	{
		return *(double*)((nint)b + 88);
	}
	
    /// <summary>
    /// Reads the same 8 bytes as a signed value and reinterprets them as unsigned, so no bits
    /// change.
    /// </summary>
    internal static unsafe ulong GetNumberUnsigned(nlohmann.json_abi_v3_11_3.detail.pt* b)
	{
		return (ulong)(*(long*)((nint)b + 80));
	}
	
    internal static unsafe long GetNumberInteger(nlohmann.json_abi_v3_11_3.detail.pt* b)
	{
		return *(long*)((nint)b + 72);
	}
	
    internal static unsafe std.jy* cna(std.jy* b)
	{
		return b;
	}
	
    internal static unsafe std.jy* cnb(std.jy* b)
	{
		return b;
	}
	
    /// <summary>
    /// Pushes _Val onto the container whose pointer sits in b's first field and returns b itself.
    /// </summary>
    internal static unsafe std.jy* cnc(std.jy* b, nlohmann.json_abi_v3_11_3.ln* _Val)
	{
		PushBack((std.jq*)*(int*)b, _Val);
		return b;
	}
	
    /// <summary>
    /// Capacity in 16-byte elements is (cap - begin) &gt;&gt; 4. The test c &gt; i - f avoids
    /// overflow: if adding half of the capacity would pass MaxSize, MaxSize is returned. Otherwise
    /// the result is the larger of 1.5 times the capacity and _Newsize. With capacity 10 and
    /// _Newsize 11, f = 5, so e = 15 and the result is 15.
    /// </summary>
    internal static unsafe uint CalculateGrowth(std.ne* b, uint _Newsize)
	{
		uint c = (uint)(*(int*)((nint)b + 8) - *(int*)b >> 4);
		uint e;
		uint i = MaxSize(b);
		uint f = c >> 1;
		if (c > i - f)
		{
			return i;
		}
		e = f + c;
		uint j;
		if (e >= _Newsize)
		{
			j = e;
		}
		else
		{
			j = _Newsize;
		}
		return j;
	}
	
    /// <summary>
    /// Clears begin, end and capacity first, then ConstructN copies (end - begin) &gt;&gt; 4
    /// elements from _Right's range into b.
    /// </summary>
    [SpecialName]
		internal static unsafe std.ne* CopyConstructVector(std.ne* b, std.ne* _Right)
	{
		*(int*)b = 0;
		*(int*)((nint)b + 4) = 0;
		*(int*)((nint)b + 8) = 0;
		std.ne* c = (std.ne*)((nint)_Right + 4);
		ConstructN(b, (uint)(*(int*)c - *(int*)_Right >> 4), (nlohmann.json_abi_v3_11_3.ln**)_Right, (nlohmann.json_abi_v3_11_3.ln**)c);
		return b;
	}
	
    /// <summary>
    /// Zeroes the two header fields, then InitializeHead fills the first one with the node returned
    /// by BuyHeadNode.
    /// </summary>
    internal static unsafe std.oc* ConstructTree(std.oc* b)
	{
		*(int*)b = 0;
		*(int*)((nint)b + 4) = 0;
		InitializeHead((std.nf*)b);
		return b;
	}
	
    /// <summary>
    /// The comparer object b is not read; ordering comes entirely from LessThan.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool Compare(std.sk* b, std.dq* _Left, std.dq* _Right)
	{
		return LessThan(_Left, _Right);
	}
	
    internal static unsafe std.sk* cnh(std.nf* b)
	{
		return (std.sk*)b;
	}
	
    /// <summary>
    /// Raises an error once the element count at offset 4 reaches the fixed maximum returned by
    /// MaxSize, so the count never passes it.
    /// </summary>
    internal static unsafe void CheckGrowByOne(std.nf* b)
	{
		if ((int)MaxSize(b) == *(int*)((nint)b + 4))
		{
			ThrowMapSetTooLong();
		}
	}
	
    internal static unsafe nlohmann.json_abi_v3_11_3.ln* Allocate(std.oi* b, uint _Count)
	{
		if (_Count > 268435455u)
		{
			ThrowBadArrayNewLength();
		}
		uint c = _Count * 16u;
		void* e;
		if (c == 0u)
		{
			e = null;
		}
		else if (c >= 4096u)
		{
			e = AllocateAligned(c);
		}
		else
		{
			e = @new(c);
		}
		return (nlohmann.json_abi_v3_11_3.ln*)e;
	}
	
    /// <summary>
    /// The elements are single bytes, so the count is the plain pointer difference with no shift.
    /// </summary>
    [SpecialName]
		internal static unsafe std.lr* CopyConstructVector(std.lr* b, std.lr* _Right)
	{
		*(int*)b = 0;
		*(int*)((nint)b + 4) = 0;
		*(int*)((nint)b + 8) = 0;
		std.lr* c = (std.lr*)((nint)_Right + 4);
		ConstructN(b, (uint)(*(int*)c - *(int*)_Right), (byte**)_Right, (byte**)c);
		return b;
	}
	
    /// <summary>
    /// Uses the same zero, 4096-byte and small thresholds as the 16-byte allocator but has no count
    /// limit, since the count is already in bytes.
    /// </summary>
    internal static unsafe byte* Allocate(std.me* b, uint _Count)
	{
		void* c;
		if (_Count == 0u)
		{
			c = null;
		}
		else if (_Count >= 4096u)
		{
			c = AllocateAligned(_Count);
		}
		else
		{
			c = @new(_Count);
		}
		return (byte*)c;
	}
	
    internal static unsafe std.sm* cnn(std.sm* b)
	{
		*(int*)b = 0;
		*(int*)((nint)b + 4) = 0;
		*(int*)((nint)b + 8) = 0;
		return b;
	}
	
    internal static unsafe void cno(std.rh* b, uint* __unnamed000, uint* __unnamed001)
	{
	}
	
    internal static unsafe void Destroy(std.sn* b)
	{
		Destroy((std.sf*)b);
	}
	
    /// <summary>
    /// Builds a one-bit mask from the position at offset 4; position 3 gives 8.
    /// </summary>
    internal static unsafe uint Mask(std.sb* b)
	{
		return 1u << *(int*)((nint)b + 4);
	}
	
    internal static unsafe uint* GetPtr(std.sb* b)
	{
		return (uint*)*(int*)b;
	}
	
    /// <summary>
    /// Frees the 56-byte node at offset 4 only when it is non-zero.
    /// </summary>
    internal static unsafe void Destroy(std.sf* b)
	{
		uint c = (uint)(*(int*)((nint)b + 4));
		if (c != 0u)
		{
			delete((void*)c, 56u);
		}
	}
	
    /// <summary>
    /// Copies the word pointer and position into c and returns c, so the result is a two-field
    /// reference, not a loaded value.
    /// </summary>
    internal static unsafe std.sb* Dereference(std.ku* b, std.sb* c)
	{
		*(int*)c = *(int*)b;
		*(int*)((nint)c + 4) = *(int*)((nint)b + 4);
		return c;
	}
	
    /// <summary>
    /// Returns the address of the last 4-byte slot, end minus 4. It is only meaningful when Empty
    /// is false.
    /// </summary>
    internal static unsafe nlohmann.json_abi_v3_11_3.ln** Back(std.qn* b)
	{
		return (nlohmann.json_abi_v3_11_3.ln**)(*(int*)((nint)b + 4) - 4);
	}
	
    internal static unsafe uint Size(std.qn* b)
	{
		return (uint)(*(int*)((nint)b + 4) - *(int*)b >> 2);
	}
	
    [return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool Empty(std.qn* b)
	{
		return *(int*)b == *(int*)((nint)b + 4);
	}
	
    /// <summary>
    /// Moves the end back one 4-byte slot without destroying anything; the stack must not be empty.
    /// </summary>
    internal static unsafe void PopBack(std.qn* b)
	{
		*(int*)((nint)b + 4) = *(int*)((nint)b + 4) - 4;
	}
	
    internal static unsafe void PushBack(std.qn* b, nlohmann.json_abi_v3_11_3.ln** _Val)
	{
		EmplaceOneAtBack(b, (void**)_Val);
	}
	
    internal static unsafe void EmplaceBack(std.qn* b, nlohmann.json_abi_v3_11_3.ln** _Val)
	{
		EmplaceBack(b, (void**)_Val);
	}
	
    internal static unsafe std.sk* coh(std.sp* b)
	{
		return (std.sk*)b;
	}
	
    internal static unsafe std.oj* evz(std.nf* b)
	{
		return (std.oj*)b;
	}
	
    internal static unsafe uint MaxSize(std.nf* b)
	{
		return 76695844u;
	}
	
    internal static unsafe std.nf* ConstructTree(std.nf* b, std.sk* _Parg)
	{
		*(int*)b = 0;
		*(int*)((nint)b + 4) = 0;
		InitializeHead(b);
		return b;
	}
	
    internal static unsafe std.oj* com(std.oj* b, std.oj* _Al)
	{
		return b;
	}
	
    /// <summary>
    /// For tag 1 or 2 the limit comes from the object whose pointer is at offset 8. Every other
    /// tag, including values outside 0 to 9, falls through to Size(b).
    /// </summary>
    internal static unsafe uint MaxSize(nlohmann.json_abi_v3_11_3.ln* b)
	{
		switch (*(byte*)b)
		{
		case 0:
			break;
		case 1:
			return MaxSize((std.nf*)*(int*)((nint)b + 8));
		case 2:
			return MaxSize((std.ne*)*(int*)((nint)b + 8));
		case 3:
			break;
		case 4:
			break;
		case 5:
			break;
		case 6:
			break;
		case 7:
			break;
		case 8:
			break;
		case 9:
			break;
		}
		return Size(b);
	}
	
    /// <summary>
    /// Builds an iterator over b and then places it at the start; End does the same with the end
    /// position.
    /// </summary>
    internal static unsafe nlohmann.json_abi_v3_11_3.detail.so* Begin(nlohmann.json_abi_v3_11_3.ln* b, nlohmann.json_abi_v3_11_3.detail.so* c)
	{
		ConstructIterator(c, b);
		SetBegin(c);
		return c;
	}
	
    internal static unsafe nlohmann.json_abi_v3_11_3.detail.so* End(nlohmann.json_abi_v3_11_3.ln* b, nlohmann.json_abi_v3_11_3.detail.so* c)
	{
		ConstructIterator(c, b);
		SetEnd(c);
		return c;
	}
	
    /// <summary>
    /// True only for tag bytes 1 and 2; every other tag gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool IsStructured(nlohmann.json_abi_v3_11_3.ln* b)
	{
		int c;
		byte e = *(byte*)b;
		if ((byte)(e == 2 ? 1 : 0) == 0 && (byte)(e == 1 ? 1 : 0) == 0)
		{
			c = 0;
		}
		else
		{
			c = 1;
		}
		return c != 0;
	}
	
    internal static unsafe std.oi* cor(std.oi* b, std.oi* _Al)
	{
		return b;
	}
	
    internal static unsafe std.me* cos(std.me* b, std.me* _Al)
	{
		return b;
	}
	
    [SpecialName]
		internal static unsafe std.oj* cou(std.oj* b, std.oj* __unnamed000)
	{
		return b;
	}
	
    [SpecialName]
		internal static unsafe std.oi* cbe(std.oi* b, std.oi* __unnamed000)
	{
		return b;
	}
	
    internal static unsafe std.sb* ConstructReference(std.sb* b, std.ro* _Right)
	{
		*(int*)b = *(int*)_Right;
		*(int*)((nint)b + 4) = *(int*)((nint)_Right + 4);
		return b;
	}
	
    /// <summary>
    /// Moves the iterator back by advancing it with the negated offset.
    /// </summary>
    internal static unsafe std.ku* Retreat(std.ku* b, int _Off)
	{
		Advance((std.kh*)b, -_Off);
		return b;
	}
	
    internal static unsafe void cow(std.qn* b, nlohmann.json_abi_v3_11_3.ln** __unnamed000, nlohmann.json_abi_v3_11_3.ln** __unnamed001)
	{
	}
	
    internal static unsafe std.qj* coy(std.qj* b)
	{
		*(int*)b = 0;
		*(int*)((nint)b + 4) = 0;
		*(int*)((nint)b + 8) = 0;
		return b;
	}
	
    /// <summary>
    /// Stores int.MinValue as the iterator's initial position.
    /// </summary>
    internal static unsafe nlohmann.json_abi_v3_11_3.detail.primitive_iterator_t* ConstructIterator(nlohmann.json_abi_v3_11_3.detail.primitive_iterator_t* b)
	{
		*(int*)b = int.MinValue;
		return b;
	}
	
    internal static unsafe nlohmann.json_abi_v3_11_3.ln* GetPointer(std.jz* b)
	{
		return (nlohmann.json_abi_v3_11_3.ln*)*(int*)b;
	}
	
    internal static unsafe std.oj* ewb(std.om* b)
	{
		return (std.oj*)b;
	}
	
    internal static unsafe void InitializeHead(std.nf* b)
	{
		*(int*)b = BuyHeadNode((std.oj*)b);
	}
	
    internal static unsafe uint MaxSize(std.oj* __unnamed000)
	{
		return 76695844u;
	}
	
    internal static unsafe std.lb* bpo(std.lb* b)
	{
		*(int*)b = 0;
		return b;
	}
	
    internal static unsafe std.nd* bpq(std.nd* b)
	{
		*(int*)b = 0;
		return b;
	}
	
    internal static unsafe std.jz* bth(std.jz* b)
	{
		*(int*)b = 0;
		return b;
	}
	
    internal static unsafe std.kh* Retreat(std.kh* b, int _Off)
	{
		return Advance(b, -_Off);
	}
	
    internal static unsafe std.lf* bqo(std.lf* b)
	{
		*(int*)b = 0;
		return b;
	}
	
    internal static unsafe std.lc* btr(std.lc* b)
	{
		*(int*)b = 0;
		return b;
	}
	
    /// <summary>
    /// Returns begin + _Pos * 4 with no range check, so the caller must keep _Pos below Size.
    /// </summary>
    internal static unsafe uint* ElementAt(std.rh* b, uint _Pos)
	{
		return (uint*)((int)(_Pos * 4u) + *(int*)b);
	}
	
    internal static unsafe uint Size(std.rh* b)
	{
		return (uint)(*(int*)((nint)b + 4) - *(int*)b >> 2);
	}
	
    internal static unsafe std.sr* End(std.rh* b, std.sr* c)
	{
		*(int*)c = *(int*)((nint)b + 4);
		return c;
	}
	
    internal static unsafe std.sr* Begin(std.rh* b, std.sr* c)
	{
		*(int*)c = *(int*)b;
		return c;
	}
	
    internal static unsafe std.sr* ConstructIterator(std.sr* b, uint* __unnamed000, std._Container_base0* __unnamed001)
	{
		*(int*)b = (int)__unnamed000;
		return b;
	}
	
    /// <summary>
    /// _Off &lt;&lt; 2 turns element steps into bytes: Advance by 3 moves 12 bytes. The std.kz
    /// overload below does the same.
    /// </summary>
    internal static unsafe std.sr* Advance(std.sr* b, int _Off)
	{
		*(int*)b = *(int*)b + (_Off << 2);
		return b;
	}
	
    internal static unsafe std.kz* ConstructIterator(std.kz* b, uint* _Parg, std._Container_base0* _Pvector)
	{
		*(int*)b = (int)_Parg;
		return b;
	}
	
    internal static unsafe std.kz* Advance(std.kz* b, int _Off)
	{
		*(int*)b = *(int*)b + (_Off << 2);
		return b;
	}
	
    internal static unsafe void cpt(std.kz* b, int _Off)
	{
	}
	
    /// <summary>
    /// Compares both byte ranges with their stored lengths; only a negative CompareBytes result
    /// counts as less.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool LessThan(std.dq* _Left, std.dq* _Right)
	{
		return CompareBytes(GetStringData((std.fh*)_Left), (uint)(*(int*)((nint)_Left + 16)), GetStringData((std.fh*)_Right), (uint)(*(int*)((nint)_Right + 16))) < 0;
	}
	
    internal static unsafe nlohmann.json_abi_v3_11_3.ln* cpv(nlohmann.json_abi_v3_11_3.ln* _Arg)
	{
		return _Arg;
	}
	
    internal static unsafe void InvokeFromJson(nlohmann.json_abi_v3_11_3.detail.from_json_fn* b, nlohmann.json_abi_v3_11_3.ln* j, int* val)
	{
		from_json(j, val);
	}
	
    internal static unsafe std.jg* Begin(std.jg* b, std.dq* _Cont)
	{
		*(int*)b = (int)GetStringData((std.fh*)_Cont);
		return b;
	}
	
    /// <summary>
    /// The end is the data pointer plus the count at offset 16, one past the last character.
    /// </summary>
    internal static unsafe std.jg* End(std.jg* b, std.dq* _Cont)
	{
		sbyte* c = GetStringData((std.fh*)_Cont);
		*(int*)b = (int)(*(int*)((nint)_Cont + 16) + (nint)c);
		return b;
	}
	
    internal static unsafe void InvokeFromJson(nlohmann.json_abi_v3_11_3.detail.from_json_fn* b, nlohmann.json_abi_v3_11_3.ln* j, std.dq* val)
	{
		from_json(j, val);
	}
	
    internal static unsafe int* cqa(int* _Arg)
	{
		return _Arg;
	}
	
    internal static unsafe void cqb(nlohmann.json_abi_v3_11_3.ln* j, MrLicResponse* val)
	{
		from_json(j, val);
	}
	
    internal static unsafe std.lb* cqc(std.lb* _Arg)
	{
		return _Arg;
	}
	
    internal static unsafe nlohmann.json_abi_v3_11_3.detail.kc* ConstructInputAdapter(nlohmann.json_abi_v3_11_3.detail.kc* b, std.jg first, std.jg last)
	{
		InitializeInputAdapter(b, first, last);
		return b;
	}
	
    internal static unsafe void** cqe(void** _Arg)
	{
		return _Arg;
	}
	
    /// <summary>
    /// Sums str's stored count, c's stored count, the scanned length of e and 1. Counts 4 and 2
    /// with e = "xyz" give 10.
    /// </summary>
    internal static unsafe uint ConcatLength(std.dq* str, sbyte* b, std.dq* c, a.bp* e)
	{
		a.bp* f;
		int i;
		uint j;
		uint n = (uint)(*(int*)((nint)str + 16));
		j = (uint)(*(int*)((nint)c + 16));
		f = e;
		if (*(sbyte*)e != 0)
		{
			do
			{
				f = (a.bp*)((nint)f + 1);
			}
			while (*(sbyte*)f != 0);
		}
		i = (int)((nint)f - (nint)e);
		return n + ((uint)i + j) + 1u;
	}
	
    /// <summary>
    /// Appends arg's characters first, then hands b, c and e to another overload for the rest,
    /// keeping the order ConcatLength measured.
    /// </summary>
    internal static unsafe void ConcatInto(std.dq* @out, std.dq* arg, sbyte* b, std.dq* c, a.bp* e)
	{
		AppendChars(@out, GetStringData((std.fh*)arg), (uint)(*(int*)((nint)arg + 16)));
		ConcatInto(@out, b, c, e);
	}
	
    internal static unsafe uint ConcatLength(std.dq* str, a.ja* b, std.dq* c)
	{
		a.ja* e;
		int f;
		uint i = (uint)(*(int*)((nint)str + 16));
		e = b;
		if (*(sbyte*)b != 0)
		{
			do
			{
				e = (a.ja*)((nint)e + 1);
			}
			while (*(sbyte*)e != 0);
		}
		f = (int)((nint)e - (nint)b);
		return (uint)(*(int*)((nint)c + 16) + f) + i;
	}
	
    internal static unsafe void ConcatInto(std.dq* @out, std.dq* arg, a.ja* b, std.dq* c)
	{
		AppendChars(@out, GetStringData((std.fh*)arg), (uint)(*(int*)((nint)arg + 16)));
		ConcatInto(@out, b, c);
	}
	
    /// <summary>
    /// Copies the bytes with a memmove-based copy and returns _Dest advanced by the byte count;
    /// copying 5 bytes to D returns D + 5.
    /// </summary>
    internal static unsafe byte* UninitializedCopy(byte* _First, byte* _Last, byte* _Dest, std.me* _Al)
	{
		CopyMemmove(_First, _Last, _Dest);
		return (byte*)((nint)_Last - (nint)_First + (nint)_Dest);
	}
	
    internal static unsafe byte* cqj(byte** _It)
	{
		return (byte*)*(int*)_It;
	}
	
    internal static unsafe byte* cqk(byte** _Val)
	{
		return (byte*)*(int*)_Val;
	}
	
    internal static unsafe nlohmann.json_abi_v3_11_3.detail.kc* cql(nlohmann.json_abi_v3_11_3.detail.kc* _Arg)
	{
		return _Arg;
	}
	
    /// <summary>
    /// Counts the bytes before the zero byte; empty text gives 0.
    /// </summary>
    internal static unsafe uint ConcatLength(sbyte* cstr)
	{
		sbyte* b = cstr;
		if (*cstr != 0)
		{
			do
			{
				b = (sbyte*)((nint)b + 1);
			}
			while (*b != 0);
		}
		return (uint)(int)((nint)b - (nint)cstr);
	}
	
    /// <summary>
    /// arg holds a pointer to the text, so it is loaded first, then scanned and appended.
    /// </summary>
    internal static unsafe void ConcatInto(std.dq* @out, sbyte** arg)
	{
		sbyte* b2;
		sbyte* b = (sbyte*)*(int*)arg;
		b2 = b;
		if (*b != 0)
		{
			do
			{
				b2 = (sbyte*)((nint)b2 + 1);
			}
			while (*b2 != 0);
		}
		int e = (int)((nint)b2 - (nint)b);
		AppendChars(@out, b, (uint)e);
	}
	
    /// <summary>
    /// Adds the three stored counts at offset 16 without any terminator unit.
    /// </summary>
    internal static unsafe uint ConcatLength(std.dq* str, std.dq* b, std.dq* c)
	{
		return (uint)(*(int*)((nint)str + 16) + *(int*)((nint)b + 16) + *(int*)((nint)c + 16));
	}
	
    internal static unsafe void ConcatInto(std.dq* @out, std.dq* arg, std.dq* b, std.dq* c)
	{
		AppendChars(@out, GetStringData((std.fh*)arg), (uint)(*(int*)((nint)arg + 16)));
		ConcatInto(@out, b, c);
	}
	
    internal static unsafe uint ConcatLength(std.dq* str, a.jf* b)
	{
		a.jf* c;
		uint e = (uint)(*(int*)((nint)str + 16));
		c = b;
		if (*(sbyte*)b != 0)
		{
			do
			{
				c = (a.jf*)((nint)c + 1);
			}
			while (*(sbyte*)c != 0);
		}
		return (uint)(int)((nint)c - (nint)b + (int)e);
	}
	
    internal static unsafe void ConcatInto(std.dq* @out, std.dq* arg, a.jf* b)
	{
		AppendChars(@out, GetStringData((std.fh*)arg), (uint)(*(int*)((nint)arg + 16)));
		ConcatInto(@out, b);
	}
	
    /// <summary>
    /// Builds a pair from the node pointer at offset 0 and the flag byte at offset 4.
    /// </summary>
    internal static unsafe std.rz* cqr(std.rz* b, std.ni** _Val1, bool* _Val2)
	{
		*(int*)b = *(int*)_Val1;
		*(byte*)((nint)b + 4) = *(byte*)_Val2;
		return b;
	}
	
    internal static unsafe std.rz* cqs(std.rz* b, std.ni** _Val1, bool* _Val2)
	{
		*(int*)b = *(int*)_Val1;
		*(byte*)((nint)b + 4) = *(byte*)_Val2;
		return b;
	}
	
    internal static unsafe byte* cqt(byte* _Ptr)
	{
		return _Ptr;
	}
	
    /// <summary>
    /// Exchanges the two bytes through a temporary.
    /// </summary>
    internal static unsafe void Swap(sbyte* _Left, sbyte* _Right)
	{
		sbyte b = *_Left;
		*((sbyte*)((nint)_Left)) = *_Right;
		*((sbyte*)((nint)_Right)) = b;
	}
	
    internal static unsafe char* AllocateAtLeast(std.fk* _Al, uint* _Count)
	{
		return (char*)(Allocate(_Al, (uint)(*(int*)_Count)));
	}
	
    internal static unsafe char** cqw(char** _Arg)
	{
		return _Arg;
	}
	
    /// <summary>
    /// Appends the terminated text arg by scanned length, then b by its stored count.
    /// </summary>
    internal static unsafe void ConcatInto(std.dq* @out, a.ja* arg, std.dq* b)
	{
		a.ja* c = arg;
		if (*(sbyte*)arg != 0)
		{
			do
			{
				c = (a.ja*)((nint)c + 1);
			}
			while (*(sbyte*)c != 0);
		}
		int e = (int)((nint)c - (nint)arg);
		AppendChars(@out, (sbyte*)arg, (uint)e);
		AppendChars(@out, GetStringData((std.fh*)b), (uint)(*(int*)((nint)b + 16)));
	}
	
    /// <summary>
    /// Adds the lengths of the leading string, the terminated text and the next string to the size
    /// computed for the remaining pieces, so it matches what ConcatInto appends.
    /// </summary>
    internal static unsafe uint ConcatLength(std.dq* str, a.jf* b, std.dq* c, a.bp* e, std.dq* f, std.dq* i)
	{
		a.jf* j;
		uint n;
		int p;
		uint r = (uint)(*(int*)((nint)str + 16));
		j = b;
		if (*(sbyte*)b != 0)
		{
			do
			{
				j = (a.jf*)((nint)j + 1);
			}
			while (*(sbyte*)j != 0);
		}
		p = (int)((nint)j - (nint)b);
		n = (uint)(*(int*)((nint)c + 16));
		// The three trailing pieces are measured by another ConcatLength overload and added to the
		// lengths gathered here.
		return ConcatLength((sbyte*)e, f, i) + (uint)p + n + r;
	}
	
    /// <summary>
    /// Appends arg, then passes the remaining six pieces on in the same order ConcatLength measured
    /// them.
    /// </summary>
    internal static unsafe void ConcatInto(std.dq* @out, std.dq* arg, a.jf* b, std.dq* c, a.bp* e, std.dq* f, std.dq* i)
	{
		AppendChars(@out, GetStringData((std.fh*)arg), (uint)(*(int*)((nint)arg + 16)));
		ConcatInto(@out, b, c, e, f, i);
	}
	
    /// <summary>
    /// Reinterprets the address as a std.dq pointer without changing it.
    /// </summary>
    internal static unsafe std.dq* crf(std.nc* _Val)
	{
		return (std.dq*)_Val;
	}

}

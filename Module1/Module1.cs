/*
 * Bridges native callers to managed AWS services and supplies the start-up and shutdown plumbing
 * for a mixed managed and native module. A native MrUser block keeps 4-byte GCHandle values at
 * fixed offsets: region 0, identity pool id 12, company 16, device id 20, last error 24, Cognito
 * user 28, login flag 32, server type 36, server object 40, server info 52, DynamoDB client 56,
 * and the mrapp and mrcat tables at 60 and 64. Small Alloc, Set, Get and Free helpers wrap each
 * slot; a slot must be allocated before it is set or read, and it is zeroed when freed. The
 * DynamoDB and S3 methods build clients from Cognito credentials and return "Ok", JSON or an
 * exception message as a string, while the reflected server calls let exceptions through. The rest
 * wraps native string, stream and libcurl callbacks, hashes WMI data into a machine id, and runs
 * module start-up and exit through a reference-counted lock, encoded at-exit lists and
 * domain-unload handlers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// FixedAddressValueType keeps each of these statics at one address for its whole lifetime, so
    /// native code can hold pointers to them. This field is the encoded end of the per-domain exit
    /// list. It equals __onexitbegin_app_domain while the list is empty, and _atexit_helper decodes
    /// it, writes the next callback there, and encodes it again.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// Raw GCHandle value for the shared lock object, kept as a pointer. Null means no lock exists
    /// yet, which GetLockHandle checks before converting it back.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe void* lockHandle;
    /// <summary>
    /// Counts InitializeLock calls that have not yet been matched by ReleaseLock. AddLockRef resets
    /// it to 0 only when it creates the lock, and RemoveLockRef frees the lock when the count
    /// returns to 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int lockRefCount;
    /// <summary>
    /// Capacity of the per-domain exit list, counted in 4-byte entries rather than bytes. It starts
    /// at 32 in _initatexit_app_domain, and _atexit_helper raises it whenever it enlarges the
    /// block.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    /// <summary>
    /// Encoded start of the per-domain exit list, which is the address of the block from
    /// AllocHGlobal. Every reader must pass it through DecodePointer first.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;
    /// <summary>
    /// Stage marker for vtable set-up; ResetVtableProgress puts it back to Progress.None.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress vtableProgress;
    /// <summary>
    /// Stays 0 until DomainUnload swaps in 1 with Interlocked.Exchange, so the unload work runs at
    /// most once. ResetUninitialized clears it again.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int isUninitialized;
    /// <summary>
    /// Stage marker for native initialization; ResetNativeProgress puts it back to Progress.None.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress nativeProgress;
    /// <summary>
    /// DomainUnload does nothing while this is 0, so unloading a domain that never finished
    /// start-up skips the exit callbacks.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int isInitialized;
    /// <summary>
    /// Stage marker for per-domain start-up; ResetPerAppDomainProgress puts it back to
    /// Progress.None.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress perAppDomainProgress;
    /// <summary>
    /// Cleared by ResetNativeInitialized; nothing else in this code sets it.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool isNativeInitialized;
    /// <summary>
    /// Stage marker for per-process start-up; ResetPerProcessProgress puts it back to
    /// Progress.None.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static CrtImplementationDetails.Progress perProcessProgress;

    /// <summary>
    /// Reverses EncodePointer. _atexit_helper needs it because both ends of each exit list are
    /// stored only in encoded form.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* DecodePointer(void* _Ptr);

    /// <summary>
    /// Produces the encoded form in which the exit-list pointers are stored; only DecodePointer
    /// turns a value back into a usable address.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* EncodePointer(void* _Ptr);

    [System.Runtime.InteropServices.DllImport("api-ms-win-crt-runtime-l1-1-0.dll", EntryPoint = "_invalid_parameter_noinfo_noreturn", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void _invalid_parameter_noinfo_noreturn();

    /// <summary>
    /// Win32 conversion from UTF-16 text to a multibyte code page. The parameters follow the Win32
    /// order: code page, flags, source, source length, target buffer, target size, default
    /// character and a used-default flag.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "WideCharToMultiByte", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

    /// <summary>
    /// Raises a native C++ exception from an object pointer and its throw information, so native
    /// catch blocks can see it.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", EntryPoint = "_CxxThrowException", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    /// <summary>
    /// No DllImport is given; the Unmanaged flag means the body is native code inside this same
    /// module.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* NewArray(uint p0);

    [System.Runtime.InteropServices.DllImport("ucrtbase.dll", EntryPoint = "??3@YAXPAXI@Z", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0, uint p1);

    /// <summary>
    /// Copies the message data of one std::exception into another; it is paired with
    /// __std_exception_destroy.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", EntryPoint = "__std_exception_copy", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

    /// <summary>
    /// Throws std::length_error with the given C string as its message.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "?_Xlength_error@std@@YAXPBD@Z", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ThrowLengthError(sbyte* p0);

    /// <summary>
    /// Global operator new. AllocateChars and AllocateAligned use it, and AllocateAligned treats a
    /// 0 result as failure.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("ucrtbase.dll", EntryPoint = "??2@YAPAXI@Z", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* @new(uint p0);

    /// <summary>
    /// Sized array delete, taking the pointer and the byte count.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("ucrtbase.dll", EntryPoint = "??_V@YAXPAXI@Z", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DeleteArray(void* p0, uint p1);

    /// <summary>
    /// Unsized array delete. FreeCharBuffer uses this overload because it has no length to pass.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("ucrtbase.dll", EntryPoint = "??_V@YAXPAX@Z", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DeleteArray(void* p0);

    /// <summary>
    /// Frees the message data that __std_exception_copy may have duplicated.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", EntryPoint = "__std_exception_destroy", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);

    /// <summary>
    /// The imports from here to __CxxRegisterExceptionObject are native C++ exception-handling
    /// helpers that are reached from managed code.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", EntryPoint = "__CxxQueryExceptionSize", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();

    /// <summary>
    /// Reports whether the given exception record comes from a rethrow of the exception already in
    /// flight.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", EntryPoint = "__CxxDetectRethrow", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxDetectRethrow(void* p0);

    /// <summary>
    /// Undoes __CxxRegisterExceptionObject when the catch block that registered the exception is
    /// left.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", EntryPoint = "__CxxUnregisterExceptionObject", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

    /// <summary>
    /// Decides whether a native C++ exception matches a catch clause, given the exception, the
    /// caught type and the adjustment flags.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", EntryPoint = "__CxxExceptionFilter", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    /// <summary>
    /// Records the exception being handled so that the current-exception queries can return it
    /// inside the catch block.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", EntryPoint = "__CxxRegisterExceptionObject", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

    /// <summary>
    /// std::ostream::write with a 64-bit length. HandleCurlVerbose uses it to copy libcurl's text
    /// into the stream passed as userptr.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "?write@?$basic_ostream@DU?$char_traits@D@std@@@std@@QAEAAV12@PBD_J@Z", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.basic_ostream* WriteToStream(std.basic_ostream* p0, sbyte* p1, long p2);

    /// <summary>
    /// Destructor of the narrow output stream.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "??1?$basic_ostream@DU?$char_traits@D@std@@@std@@UAE@XZ", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestroyOStream(std.basic_ostream* p0);

    /// <summary>
    /// Destructor of the basic_ios base. DestroyCurlVerbose and DestroyStringStream call it last.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "??1?$basic_ios@DU?$char_traits@D@std@@@std@@UAE@XZ", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestroyIos(std.basic_ios* p0);

    /// <summary>
    /// Destructor of the stream buffer base.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "??1?$basic_streambuf@DU?$char_traits@D@std@@@std@@UAE@XZ", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestroyStreamBuf(std.basic_streambuf* p0);

    /// <summary>
    /// Constructs an output stream over an existing stream buffer.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "??0?$basic_ostream@DU?$char_traits@D@std@@@std@@QAE@PAV?$basic_streambuf@DU?$char_traits@D@std@@@1@_N@Z", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.basic_ostream* ConstructOStream(std.basic_ostream* p0, std.basic_streambuf* p1, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool p2, int p3);

    /// <summary>
    /// Constructs the basic_ios base in place.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "??0?$basic_ios@DU?$char_traits@D@std@@@std@@IAE@XZ", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.basic_ios* ConstructIos(std.basic_ios* p0);

    /// <summary>
    /// End of the get area, one past the last readable character.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "?egptr@?$basic_streambuf@DU?$char_traits@D@std@@@std@@IBEPADXZ", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* GetEgptr(std.basic_streambuf* p0);

    /// <summary>
    /// Sets the put area from three pointers: start, current position and end.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "?setp@?$basic_streambuf@DU?$char_traits@D@std@@@std@@IAEXPAD00@Z", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetPutArea(std.basic_streambuf* p0, sbyte* p1, sbyte* p2, sbyte* p3);

    /// <summary>
    /// Start of the put area.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "?pbase@?$basic_streambuf@DU?$char_traits@D@std@@@std@@IBEPADXZ", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* GetPbase(std.basic_streambuf* p0);

    /// <summary>
    /// Sets the get area from three pointers: start (eback), current position (gptr) and end
    /// (egptr).
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "?setg@?$basic_streambuf@DU?$char_traits@D@std@@@std@@IAEXPAD00@Z", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetGetArea(std.basic_streambuf* p0, sbyte* p1, sbyte* p2, sbyte* p3);

    /// <summary>
    /// Moves the read position by a signed count. PutBackChar passes -1 to step back one character.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "?gbump@?$basic_streambuf@DU?$char_traits@D@std@@@std@@IAEXH@Z", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void BumpGet(std.basic_streambuf* p0, int p1);

    /// <summary>
    /// Current write position inside the put area.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "?pptr@?$basic_streambuf@DU?$char_traits@D@std@@@std@@IBEPADXZ", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* GetPptr(std.basic_streambuf* p0);

    /// <summary>
    /// End of the put area.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "?epptr@?$basic_streambuf@DU?$char_traits@D@std@@@std@@IBEPADXZ", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* GetEpptr(std.basic_streambuf* p0);

    /// <summary>
    /// Current read position. PutBackChar reads it again after BumpGet because the position has
    /// moved.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "?gptr@?$basic_streambuf@DU?$char_traits@D@std@@@std@@IBEPADXZ", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* GetGptr(std.basic_streambuf* p0);

    /// <summary>
    /// Start of the get area. PutBackChar compares gptr against it to know whether a character can
    /// be stepped back.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "?eback@?$basic_streambuf@DU?$char_traits@D@std@@@std@@IBEPADXZ", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* GetEback(std.basic_streambuf* p0);

    /// <summary>
    /// Two-pointer setp, which sets the start and end of the put area and puts the current position
    /// at the start.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "?setp@?$basic_streambuf@DU?$char_traits@D@std@@@std@@IAEXPAD0@Z", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetPutArea(std.basic_streambuf* p0, sbyte* p1, sbyte* p2);

    /// <summary>
    /// Constructor of the stream buffer base.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "??0?$basic_streambuf@DU?$char_traits@D@std@@@std@@IAE@XZ", CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe std.basic_streambuf* ConstructStreamBuf(std.basic_streambuf* p0);

    /// <summary>
    /// The libcurl imports below have no DllImport; like NewArray, they are linked into this module
    /// as native code. This one releases a handle from curl_easy_init.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void curl_easy_cleanup(void* p0);

    /// <summary>
    /// Returns libcurl's fixed text for a result code; the caller must not free it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe sbyte* curl_easy_strerror(CURLcode p0);

    /// <summary>
    /// Creates an easy handle, or returns null on failure; each handle must be released with
    /// curl_easy_cleanup.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* curl_easy_init();

    /// <summary>
    /// Undoes curl_global_init; it is meant to run once no other libcurl calls are active.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void curl_global_cleanup();

    /// <summary>
    /// Global libcurl set-up; the int holds the initialization flags.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern CURLcode curl_global_init(int p0);

    /// <summary>
    /// Runs the transfer configured on the handle and blocks until it ends; WriteCallback and
    /// HandleCurlVerbose run during this call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CURLcode curl_easy_perform(void* p0);

    /// <summary>
    /// Throws std::out_of_range with the given message.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("MSVCP140.dll", EntryPoint = "?_Xout_of_range@std@@YAXPBD@Z", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ThrowOutOfRange(sbyte* p0);

    /// <summary>
    /// Byte copy that stays correct when the source and target ranges overlap.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", EntryPoint = "memmove", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);

    /// <summary>
    /// Filter that the runtime uses while native frames are being unwound.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", EntryPoint = "__FrameUnwindFilter", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    /// <summary>
    /// Returns the address of the runtime slot holding the current exception context.
    /// TerminateOnCxxException writes into it.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", EntryPoint = "__current_exception_context", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void** __current_exception_context();

    /// <summary>
    /// Ends the process through the C++ terminate path and does not return.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("api-ms-win-crt-runtime-l1-1-0.dll", EntryPoint = "terminate", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void terminate();

    /// <summary>
    /// Returns the address of the runtime slot holding the current exception record.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("VCRUNTIME140.dll", EntryPoint = "__current_exception", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void** __current_exception();

    /// <summary>
    /// Native helper that returns the current fiber pointer, used as an identity value.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* _getFiberPtrId();

    /// <summary>
    /// Runs the C runtime exit work without ending the process. ProcessExitCallback calls it only
    /// for a native runtime this module started.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("api-ms-win-crt-runtime-l1-1-0.dll", EntryPoint = "_cexit", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    /// <summary>
    /// Suspends the calling thread for the given number of milliseconds.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "Sleep", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    /// <summary>
    /// Ends the process abnormally.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("api-ms-win-crt-runtime-l1-1-0.dll", EntryPoint = "abort", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void abort();

    /// <summary>
    /// Initializes the stack security cookie for native code.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    /// <summary>
    /// The three _Init_thread_* imports and this one serve thread-safe initialization of native
    /// local statics. This one waits while another thread runs an initializer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _Init_thread_wait_v2();

    /// <summary>
    /// Wakes the threads waiting in _Init_thread_wait_v2 after an initializer has finished.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _Init_thread_notify();

    /// <summary>
    /// Releases the lock taken by _Init_thread_lock.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _Init_thread_unlock();

    /// <summary>
    /// Takes the lock that guards the thread-safe static initialization state.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _Init_thread_lock();

    /// <summary>
    /// EnsureDynamoDb and ListFiles both get their credentials here. With no user at offset 28 the
    /// Get returns null and the call on it throws, which those callers catch and return as a
    /// message.
    /// </summary>
    internal static unsafe Amazon.CognitoIdentity.CognitoAWSCredentials GetCognitoCredentials(MrUser* p)
    {
        // Offset 28 holds the signed-in user, offset 12 the identity pool id and offset 0 the
        // region. The credentials are rebuilt on every call.
        return GetCognitoUser((CognitoUserHandle*)((byte*)p + 28)).GetCognitoAWSCredentials(GetString((StringHandle*)((byte*)p + 12)), GetRegion((RegionHandle*)p));
    }

    /// <summary>
    /// Returns the device id given to ConstructMrUser; GetInfo answers "DispId" with it.
    /// </summary>
    internal static unsafe string GetDeviceId(MrUser* p)
    {
        return GetString((StringHandle*)((byte*)p + 20));
    }

    /// <summary>
    /// Returns null when ConstructMrUser received a null user, because the slot was allocated with
    /// no target and then set to null.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Amazon.Extensions.CognitoAuthentication.CognitoUser GetCognitoUser(CognitoUserHandle* p)
    {
        // Each handle slot is a 32-bit int produced by GCHandle.ToIntPtr. It must come from an
        // Alloc call and must not have been freed yet.
        return (Amazon.Extensions.CognitoAuthentication.CognitoUser)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe CognitoUserHandle* SetCognitoUser(CognitoUserHandle* p, Amazon.Extensions.CognitoAuthentication.CognitoUser t)
    {
        // This only replaces the target of the existing handle. No new handle is allocated and
        // nothing is released.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)p));
        handle.Target = t;
        return p;
    }

    /// <summary>
    /// Reads the region slot at offset 0, which ConstructMrUser sets before any other slot.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Amazon.RegionEndpoint GetRegion(RegionHandle* p)
    {
        return (Amazon.RegionEndpoint)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
    }

    /// <summary>
    /// Works for any string slot. The offset 24 slot is allocated but never set by ConstructMrUser,
    /// so reading it gives null until a message is stored.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe string GetString(StringHandle* p)
    {
        return (string)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
    }

    /// <summary>
    /// Replaces the target of a handle that already exists; the slot must have come from
    /// AllocHandleString.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe StringHandle* SetString(StringHandle* p, string t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)p));
        handle.Target = t;
        return p;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeString(StringHandle* p)
    {
        // The slot is zeroed after Free so that the dead handle is not read again.
        GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
        *(int*)p = 0;
        return;
    }

    /// <summary>
    /// The first 4 bytes of the buffer hold the array address, which is released with the unsized
    /// array delete.
    /// </summary>
    internal static unsafe void FreeCharBuffer(msclr.interop.details.char_buffer* p)
    {
        DeleteArray((void*)(*(int*)p));
    }

    internal static unsafe void DestroyAllocator(std.aj* p)
    {
    }

    internal static unsafe void DestroyStringBuffer(std._String_val._Bxty* p)
    {
    }

    /// <summary>
    /// The limit is the fixed value 2147483647, whatever string is passed.
    /// </summary>
    internal static unsafe uint GetMaxSize(std.basic_string* p)
    {
        return 2147483647;
    }

    internal static unsafe sbyte* AllocateChars(std.am* p, uint _Count)
    {
        void* pResult;
        // A zero count returns null instead of allocating.
        if ((_Count) == (0))
        {
            pResult = null;
        }
        else
        {
            // Requests of 4096 bytes or more go through the aligned path, which stores the raw
            // block pointer just before the returned address. Such blocks must be freed through
            // the matching aligned path.
            if ((_Count) >= (4096))
            {
                pResult = AllocateAligned(_Count);
            }
            else
            {
                pResult = @new(_Count);
            }
        }
        return (sbyte*)pResult;
    }

    /// <summary>
    /// Returns an address that is a multiple of 32, with the raw block address kept in the 4 bytes
    /// just below it.
    /// </summary>
    internal static unsafe void* AllocateAligned(uint _Bytes)
    {
        uint _Total;
        void* _Result;
        // 35 extra bytes give 31 bytes of slack for 32-byte alignment plus 4 bytes to store the
        // raw pointer. If the addition wraps, the sum is not larger than _Bytes, so this check
        // catches overflow.
        uint _Block_size = (_Bytes) + (35);
        if ((_Block_size) <= (_Bytes))
        {
            // Example: _Bytes 0xFFFFFFF0 plus 35 wraps to 0x13, which is not greater than _Bytes,
            // so the request is refused before any allocation.
            ThrowBadArrayNewLength();
        }
        // The pointer returned by @new is kept as a 32-bit uint, so this arithmetic only holds in
        // a 32-bit process.
        _Total = (uint)@new(_Block_size);
        if ((_Total) != (0))
        {
            // Rounding up from _Total + 35 to a 32-byte boundary leaves at least 4 bytes below
            // _Result for the raw pointer. For example, _Total 0x1004 gives 0x1027, which masks to
            // 0x1020.
            _Result = (void*)((_Total) + (35) & 0xFFFFFFE0u);
            *((uint*)(((byte*)_Result) - 4)) = _Total;
            return _Result;
        }
        // Reached only when @new returned 0.
        _invalid_parameter_noinfo_noreturn();
        return null;
    }

    /// <summary>
    /// Keys are compared with exact, case-sensitive string equality. A null key matches none of
    /// them, so it also returns defData.
    /// </summary>
    internal static unsafe string GetInfo(MrUser* p, string data, string defData)
    {
        // Unknown keys return defData. "IsLoginOk" answers from the flag at offset 32.
        if ((data) == ("Empresa"))
        {
            return GetString((StringHandle*)((byte*)p + 16));
        }
        if ((data) == ("Version"))
        {
            // The version text is a fixed literal and does not depend on p.
            return "master_2025-01**7004d1a.12(2025/01/06 17:01:53)";
        }
        if ((data) == ("DispId"))
        {
            return GetDeviceId(p);
        }
        if ((data) == ("ServerUrl"))
        {
            // GetServerUrl gives an empty string when the login flag is clear.
            return GetServerUrl(p);
        }
        if ((data) == ("ServerList"))
        {
            return GetServerList(p);
        }
        if ((data) == ("IsLoginOk"))
        {
            return (*((byte*)p + 32) != 0 ? "Ok" : "Error");
        }
        if ((data) == ("LastError"))
        {
            // Holds whatever was last stored at offset 24. StartServer writes its failure reason
            // here.
            return GetString((StringHandle*)((byte*)p + 24));
        }
        return defData;
    }

    /// <summary>
    /// The client is built from Cognito credentials and the region slot. The table at offset 60 is
    /// mrapp, which the app methods use; the one at 64 is mrcat, which UpdateCatalogItem uses.
    /// </summary>
    internal static unsafe void EnsureDynamoDb(MrUser* p)
    {
        // The client and both tables are created together, only on first use. Later calls reuse
        // them even if the credentials change.
        if ((GetDynamoClient((DynamoClientHandle*)((byte*)p + 56))) == (null))
        {
            SetDynamoClient((DynamoClientHandle*)((byte*)p + 56), new Amazon.DynamoDBv2.AmazonDynamoDBClient(GetCognitoCredentials(p), GetRegion((RegionHandle*)p)));
            SetTable((TableHandle*)((byte*)p + 60), (Amazon.DynamoDBv2.DocumentModel.Table)Amazon.DynamoDBv2.DocumentModel.Table.LoadTable(GetDynamoClient((DynamoClientHandle*)((byte*)p + 56)), "mrapp"));
            SetTable((TableHandle*)((byte*)p + 64), (Amazon.DynamoDBv2.DocumentModel.Table)Amazon.DynamoDBv2.DocumentModel.Table.LoadTable(GetDynamoClient((DynamoClientHandle*)((byte*)p + 56)), "mrcat"));
        }
    }

    /// <summary>
    /// Inserts one JSON document into mrapp. It returns "Ok", a fixed message when the pk condition
    /// fails, or the text of any other exception, and throws nothing to the caller.
    /// </summary>
    internal static unsafe string PutAppItem(MrUser* p, string jSon)
    {
        try
        {
            EnsureDynamoDb(p);
            // A JSON parse error is thrown here and ends up in the general catch, so the caller
            // gets the parser's message.
            Amazon.DynamoDBv2.DocumentModel.Document pszDoc = Amazon.DynamoDBv2.DocumentModel.Document.FromJson(jSon);
            Amazon.DynamoDBv2.DocumentModel.PutItemOperationConfig cfg = new Amazon.DynamoDBv2.DocumentModel.PutItemOperationConfig();
            Amazon.DynamoDBv2.DocumentModel.Expression expr = new Amazon.DynamoDBv2.DocumentModel.Expression();
            // This condition makes the put fail when an item with the same pk already exists, so
            // existing records are never overwritten.
            expr.ExpressionStatement = "attribute_not_exists(#ID)";
            expr.ExpressionAttributeNames = new System.Collections.Generic.Dictionary<string, string>();
            // The #ID placeholder stands for the attribute name pk inside the condition
            // expression.
            expr.ExpressionAttributeNames.Add("#ID", "pk");
            cfg.ConditionalExpression = expr;
            GetTable((TableHandle*)((byte*)p + 60)).PutItem(pszDoc, cfg);
            return "Ok";
        }
        catch (Amazon.DynamoDBv2.Model.ConditionalCheckFailedException)
        {
            return "El elemento ya existe y no puede ser sobrescrito.";
        }
        catch (System.Exception ex)
        {
            return ex.Message;
        }
    }

    /// <summary>
    /// Table.UpdateItem takes the item key from the document, so the JSON must carry the key
    /// attributes of mrapp. Other attributes in it are written.
    /// </summary>
    internal static unsafe string UpdateAppItem(MrUser* p, string jSon)
    {
        try
        {
            EnsureDynamoDb(p);
            Amazon.DynamoDBv2.DocumentModel.Document pszDoc = Amazon.DynamoDBv2.DocumentModel.Document.FromJson(jSon);
            Amazon.DynamoDBv2.DocumentModel.UpdateItemOperationConfig cfg = new Amazon.DynamoDBv2.DocumentModel.UpdateItemOperationConfig();
            // The config is empty, so no condition or return-value option is applied.
            GetTable((TableHandle*)((byte*)p + 60)).UpdateItem(pszDoc, cfg);
            return "Ok";
        }
        catch (Amazon.DynamoDBv2.Model.ResourceNotFoundException ok)
        {
            return "El elemento a modificar no existe" + ok.Message;
        }
        catch (System.Exception ex)
        {
            return ex.Message;
        }
    }

    /// <summary>
    /// Same flow as UpdateAppItem, but it writes to the mrcat table at offset 64.
    /// </summary>
    internal static unsafe string UpdateCatalogItem(MrUser* p, string jSon)
    {
        try
        {
            EnsureDynamoDb(p);
            Amazon.DynamoDBv2.DocumentModel.Document pszDoc = Amazon.DynamoDBv2.DocumentModel.Document.FromJson(jSon);
            Amazon.DynamoDBv2.DocumentModel.UpdateItemOperationConfig cfg = new Amazon.DynamoDBv2.DocumentModel.UpdateItemOperationConfig();
            GetTable((TableHandle*)((byte*)p + 64)).UpdateItem(pszDoc, cfg);
            return "Ok";
        }
        catch (Amazon.DynamoDBv2.Model.ResourceNotFoundException ok)
        {
            return "El elemento a modificar no existe" + ok.Message;
        }
        catch (System.Exception ex)
        {
            return ex.Message;
        }
    }

    /// <summary>
    /// pk and sk are the hash and range key values. Deleting a key with no item is not an error in
    /// DynamoDB, so that case also returns "Ok".
    /// </summary>
    internal static unsafe string DeleteAppItem(MrUser* p, string pk, string sk)
    {
        try
        {
            EnsureDynamoDb(p);
            Amazon.DynamoDBv2.DocumentModel.DeleteItemOperationConfig cfg = new Amazon.DynamoDBv2.DocumentModel.DeleteItemOperationConfig();
            GetTable((TableHandle*)((byte*)p + 60)).DeleteItem(pk, sk, cfg);
        }
        catch (System.Exception ex)
        {
            return ex.Message;
        }
        return "Ok";
    }

    /// <summary>
    /// Reads one item by hash key pk and range key sk from mrapp and returns it as indented JSON.
    /// </summary>
    internal static unsafe string GetAppItem(MrUser* p, string pk, string sk)
    {
        try
        {
            EnsureDynamoDb(p);
            Amazon.DynamoDBv2.DocumentModel.GetItemOperationConfig config = new Amazon.DynamoDBv2.DocumentModel.GetItemOperationConfig();
            Amazon.DynamoDBv2.DocumentModel.Document item = GetTable((TableHandle*)((byte*)p + 60)).GetItem(pk, sk, config);
            // If no item matches, the exception message from this call is returned instead of
            // JSON.
            return item.ToJsonPretty();
        }
        catch (System.Exception ex)
        {
            return ex.Message;
        }
    }

    /// <summary>
    /// operation is a numeric QueryOperator value applied to sk. Every code except 6 uses only sk1,
    /// so sk2 is ignored for those codes.
    /// </summary>
    internal static unsafe string QueryAppItems(MrUser* p,  int operation,  string pk,  string sk1,  string sk2)
    {
        try
        {
            EnsureDynamoDb(p);
            Amazon.DynamoDBv2.DocumentModel.QueryFilter filter = new Amazon.DynamoDBv2.DocumentModel.QueryFilter();
            // DynamoDB queries need an equality test on the hash key; the sort-key condition is
            // added below.
            filter.AddCondition("pk", Amazon.DynamoDBv2.DocumentModel.QueryOperator.Equal, pk);
            Amazon.DynamoDBv2.DocumentModel.QueryOperator op = (Amazon.DynamoDBv2.DocumentModel.QueryOperator)(operation);
            // The operation code is cast straight to QueryOperator. Code 6 is handled separately
            // as a range query that needs both sk1 and sk2.
            if (operation != 6)
            {
                filter.AddCondition("sk", op, sk1);
            }
            else
            {
                filter.AddCondition("sk", Amazon.DynamoDBv2.DocumentModel.QueryOperator.Between, sk1, sk2);
            }
            // The query is lazy; nothing is fetched until GetNextSet is called.
            Amazon.DynamoDBv2.DocumentModel.Search search = (Amazon.DynamoDBv2.DocumentModel.Search)GetTable((TableHandle*)((byte*)p + 60)).Query(filter);
            System.Collections.Generic.List<Amazon.DynamoDBv2.DocumentModel.Document> documentSet = new System.Collections.Generic.List<Amazon.DynamoDBv2.DocumentModel.Document>();
            // Results are collected page by page until the search reports that it is done, so the
            // whole key range is held in memory.
            while (!(search.IsDone))
            {
                System.Collections.Generic.List<Amazon.DynamoDBv2.DocumentModel.Document> docs = search.GetNextSet();
                documentSet.AddRange(docs);
            }
            // The JSON array is assembled as text. With two items the result is "[", then the
            // first document, then "," followed by the second, then "]", each part ending in a
            // newline.
            System.IO.StringWriter json = new System.IO.StringWriter();
            json.WriteLine("[");
            int cont = 0;
            foreach (Amazon.DynamoDBv2.DocumentModel.Document doc in documentSet)
            {
                // The comma goes before every element after the first. An empty result gives "["
                // and "]" on separate lines.
                if ((cont) > (0))
                {
                    json.Write(",");
                }
                json.WriteLine(doc.ToJsonPretty());
                cont++;
            }
            json.WriteLine("]");
            return json.ToString();
        }
        catch (System.Exception ex)
        {
            return ex.Message;
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe Amazon.DynamoDBv2.DocumentModel.Table GetTable(TableHandle* p)
    {
        return (Amazon.DynamoDBv2.DocumentModel.Table)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe TableHandle* SetTable(TableHandle* p, Amazon.DynamoDBv2.DocumentModel.Table t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)p));
        handle.Target = t;
        return p;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe Amazon.DynamoDBv2.AmazonDynamoDBClient GetDynamoClientValue(DynamoClientHandle* p)
    {
        return (Amazon.DynamoDBv2.AmazonDynamoDBClient)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe Amazon.DynamoDBv2.AmazonDynamoDBClient GetDynamoClient(DynamoClientHandle* p)
    {
        return (Amazon.DynamoDBv2.AmazonDynamoDBClient)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe DynamoClientHandle* SetDynamoClient(DynamoClientHandle* p, Amazon.DynamoDBv2.AmazonDynamoDBClient t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)p));
        handle.Target = t;
        return p;
    }

    /// <summary>
    /// userp must be the std.basic_string passed in at set-up. Example: size 1 and nmemb 512 append
    /// 512 bytes and return 512.
    /// </summary>
    internal static unsafe uint WriteCallback(void* contents, uint size, uint nmemb, void* userp)
    {
        // libcurl treats a return value other than size * nmemb as an error and aborts the
        // transfer.
        uint realsize = (size) * (nmemb);
        AppendChars((std.basic_string*)userp, (sbyte*)(contents), realsize);
        return realsize;
    }

    /// <summary>
    /// Follows libcurl's debug callback signature; userptr must point to a std.basic_ostream that
    /// stays alive for the whole transfer.
    /// </summary>
    internal static unsafe int HandleCurlVerbose(void* handle, curl_infotype type, sbyte* data, uint size, void* userptr)
    {
        // Only informational text and headers are copied, and data bodies are ignored. Returning 0
        // lets the transfer continue.
        switch (type)
        {
            case curl_infotype.CURLINFO_TEXT:
            case curl_infotype.CURLINFO_HEADER_IN:
            case curl_infotype.CURLINFO_HEADER_OUT:
            {
                WriteToStream((std.basic_ostream*)userptr, data, size);
                break;
            }
        }
        return 0;
    }

    /// <summary>
    /// Works on the stream at byte 80 of p. The stream parts are destroyed first and the basic_ios
    /// base last.
    /// </summary>
    internal static unsafe void DestroyCurlVerbose(CurlVerbose* p)
    {
        CurlVerbose* verbose;
        verbose = ((CurlVerbose*)((byte*)p + 80));
        DestroyStringStreamParts((std.basic_stringstream*)verbose);
        DestroyIos((std.basic_ios*)verbose);
    }

    /// <summary>
    /// Same teardown as DestroyCurlVerbose, applied to the stream at byte 80 of p.
    /// </summary>
    internal static unsafe void DestroyStringStream(std.basic_stringstream* p)
    {
        std.basic_stringstream* verbose;
        verbose = ((std.basic_stringstream*)((byte*)p + 80));
        DestroyStringStreamParts(verbose);
        DestroyIos((std.basic_ios*)verbose);
    }

    /// <summary>
    /// Example: with "abc" read up to 'c', putting back 'b' matches the character before gptr, so
    /// gptr steps back and 98 is returned. Putting back 'x' on a buffer whose flag bit 2 is set
    /// returns -1.
    /// </summary>
    internal static unsafe int PutBackChar(std.basic_stringbuf* p,  int _Meta)
    {
        sbyte* cached;
        cached = GetGptr((std.basic_streambuf*)p);
        // A character can be put back only if there is a read position after the start of the
        // buffer.
        if (((cached) != (null)) ? ((cached) > (GetEback((std.basic_streambuf*)p))) : false)
        {
            // The putback is allowed for end of file (-1), for the same character that was just
            // read, or when the buffer is writable (flag bit 2 clear).
            if ((-1) == (_Meta) || ((sbyte)(_Meta)) == (*(cached - 1)) || ((*((int*)((byte*)p + 60))) & 2) == 0)
            {
                BumpGet((std.basic_streambuf*)p, -1);
                if ((-1) != (_Meta))
                {
                    *GetGptr((std.basic_streambuf*)p) = (sbyte)(_Meta);
                }
                // An end-of-file putback reports 0, a success returns the character, and a failure
                // returns -1.
                return (_Meta) != (-1) ? _Meta : 0;
            }
        }
        return -1;
    }

    /// <summary>
    /// Releases p's own storage with DeallocateString, then copies _Right into it, and returns p so
    /// that calls can be chained.
    /// </summary>
    internal static unsafe std.basic_string* AssignString(std.basic_string* p, std.basic_string* _Right)
    {
        // Self-assignment returns early so the source is not cleared before it is copied.
        if ((p) == (_Right))
        {
            return p;
        }
        DeallocateString(p);
        CopyString(p, _Right);
        return p;
    }

    /// <summary>
    /// Size 0 and capacity 15 mark the string as using its inline buffer, with a terminating 0.
    /// </summary>
    internal static unsafe void ResetString(std.basic_string* p)
    {
        *((int*)((byte*)p + 16)) = 0;
        *((int*)((byte*)p + 20)) = 15;
        *(sbyte*)p = 0;
    }

    /// <summary>
    /// Worked values: mode 0 gives 6, mode 1 gives 2, mode 3 gives 0, and mode 12 (bits 8 and 4)
    /// gives 4 | 2 | 8 | 16 = 30.
    /// </summary>
    internal static int GetBufferState(int _Mode)
    {
        int _Flags;
        // Translates the open mode bits into buffer state flags. Mode without bit 1 sets 4, mode
        // without bit 2 sets 2, bit 8 maps to 8 and bit 4 maps to 16.
        _Flags = (((_Mode) & 1) != 0 ? 0 : 4);
        if (((_Mode) & 2) == 0)
        {
            _Flags |= 2;
        }
        if (((_Mode) & 8) != 0)
        {
            _Flags |= 8;
        }
        if (((_Mode) & 4) != 0)
        {
            _Flags |= 16;
        }
        return _Flags;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe System.IO.StreamWriter GetStreamWriter(StreamWriterHandle* p)
    {
        return (System.IO.StreamWriter)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
    }

    /// <summary>
    /// The processor, baseboard and OS values are hashed into a 40-character id. The same WMI
    /// values always give the same id.
    /// </summary>
    internal static unsafe string GetPcId(PCIdentifier* p)
    {
        string t = GetCpuId(p);
        string s1 = GetMotherboardId(p);
        string s3 = GetOsId(p);
        // The three identifiers are joined with "|" so that adjacent values cannot run together
        // before hashing.
        return HashSha1(p, t + "|" + s1 + "|" + s3);
    }

    /// <summary>
    /// Queries WMI for ProcessorId. The enumerator is disposed in the finally block even when
    /// reading the property throws.
    /// </summary>
    internal static unsafe string GetCpuId(PCIdentifier* p)
    {
        System.Management.ManagementObjectCollection.ManagementObjectEnumerator mos;
        string cpuId = "";
        System.Management.ManagementObjectSearcher cpuSearch = new System.Management.ManagementObjectSearcher("SELECT ProcessorId FROM Win32_Processor");
        mos = cpuSearch.Get().GetEnumerator();
        try
        {
            // Only the first WMI instance is used. If there are none, an empty string enters the
            // hash.
            if (mos.MoveNext())
            {
                // If ProcessorId is null, ToString throws and the exception leaves GetPcId.
                cpuId = ((System.Management.ManagementObject)(mos.Current))["ProcessorId"].ToString();
            }
        }
        finally
        {
            if (mos != null)
            {
                mos.Dispose();
            }
        }
        return cpuId;
    }

    /// <summary>
    /// Manufacturer, product and serial number are joined with no separator. A null in any of them
    /// throws from ToString.
    /// </summary>
    internal static unsafe string GetMotherboardId(PCIdentifier* p)
    {
        System.Management.ManagementObjectCollection.ManagementObjectEnumerator mo;
        System.Management.ManagementObject obj;
        string motherboardId = "";
        System.Management.ManagementObjectSearcher motherboardSearch = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_BaseBoard");
        mo = motherboardSearch.Get().GetEnumerator();
        try
        {
            if (mo.MoveNext())
            {
                obj = (System.Management.ManagementObject)(mo.Current);
                motherboardId = obj["Manufacturer"].ToString() + obj["Product"].ToString() + obj["SerialNumber"].ToString();
            }
        }
        finally
        {
            if (mo != null)
            {
                mo.Dispose();
            }
        }
        return motherboardId;
    }

    /// <summary>
    /// The OS caption and serial number are joined with no separator before being joined with "|"
    /// in GetPcId.
    /// </summary>
    internal static unsafe string GetOsId(PCIdentifier* p)
    {
        System.Management.ManagementObjectCollection.ManagementObjectEnumerator mos;
        System.Management.ManagementObject obj;
        string osId = "";
        System.Management.ManagementObjectSearcher osSearch = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
        mos = osSearch.Get().GetEnumerator();
        try
        {
            if (mos.MoveNext())
            {
                obj = (System.Management.ManagementObject)(mos.Current);
                osId = obj["Caption"].ToString() + obj["SerialNumber"].ToString();
            }
        }
        finally
        {
            if (mos != null)
            {
                mos.Dispose();
            }
        }
        return osId;
    }

    internal static unsafe string HashSha1(PCIdentifier* p, string input)
    {
        // The result is 20 bytes written as lowercase hex, which is always 40 characters.
        byte[] shaBytes = new System.Security.Cryptography.SHA1Managed().ComputeHash(System.Text.Encoding.UTF8.GetBytes(input));
        System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();
        {
            int i;
            i = 0;
            // The guard followed by do-while gives the same result as a plain for loop. Each byte
            // becomes two hex digits; for example, 0x0a gives "0a".
            if ((i) < (shaBytes.Length))
            {
                do
                {
                    byte b = shaBytes[i];
                    sBuilder.Append(b.ToString("x2"));
                    i++;
                }
                while (i < (shaBytes.Length));
            }
        }
        return sBuilder.ToString();
    }

    /// <summary>
    /// Sends every document queued through DynamoDb_BatchWrite_AddDocument to mrapp in one Execute
    /// call. Both catch clauses return the exception message.
    /// </summary>
    internal static unsafe string ExecuteBatchWrite(DynamoDbBatchWrite* p)
    {
        try
        {
            // Success returns "Ok" and any failure returns the exception message.
            GetBatchWrite((BatchWriteHandle*)p).Execute();
            return "Ok";
        }
        catch (Amazon.DynamoDBv2.AmazonDynamoDBException ex)
        {
            return ex.Message;
        }
        catch (System.Exception ex)
        {
            return ex.Message;
        }
    }

    /// <summary>
    /// Lifecycle for native callers: Create, then AddDocument for each item, then
    /// ExecuteBatchWrite, then Free. The int is the address of the 4-byte block, and its client
    /// comes from the machine's default AWS settings.
    /// </summary>
    internal static unsafe int DynamoDb_BatchWrite_Create()
    {
        // The 4-byte block holds one handle slot, and its address goes to the native caller as an
        // int.
        DynamoDbBatchWrite* p = (DynamoDbBatchWrite*)(@new(4));
        bool constructed = false;
        try
        {
            if (p != (null))
            {
                DynamoDbBatchWrite* result = ConstructDynamoDbBatchWrite(p);
                constructed = true;
                return (int)(result);
            }
            constructed = true;
            // 0 is returned when allocation failed. DynamoDb_BatchWrite_Free treats 0 as nothing
            // to free.
            return 0;
        }
        finally
        {
            // The block is freed only when construction threw. Both return paths set the flag
            // first.
            if (!constructed)
            {
                delete(p, 4);
            }
        }
    }

    /// <summary>
    /// p must be a value returned by DynamoDb_BatchWrite_Create; 0 is ignored.
    /// </summary>
    internal static unsafe void DynamoDb_BatchWrite_Free(int p)
    {
        if ((p) != (0))
        {
            // The managed handle is released before the native block that holds it.
            FreeBatchWrite((BatchWriteHandle*)p);
            delete((void*)p, 4);
        }
    }

    /// <summary>
    /// Parse errors are not caught here, so invalid JSON throws to the caller, unlike the methods
    /// that return messages.
    /// </summary>
    internal static unsafe void DynamoDb_BatchWrite_AddDocument(int p, sbyte* json)
    {
        // The input must be null-terminated. new string(sbyte*) decodes it with the system ANSI
        // code page.
        Amazon.DynamoDBv2.DocumentModel.Document document = Amazon.DynamoDBv2.DocumentModel.Document.FromJson(new string(json));
        // Only queues the document; nothing is sent until ExecuteBatchWrite runs.
        GetBatchWrite((BatchWriteHandle*)p).AddDocumentToPut(document);
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe Amazon.DynamoDBv2.DocumentModel.DocumentBatchWrite GetBatchWrite(BatchWriteHandle* p)
    {
        return (Amazon.DynamoDBv2.DocumentModel.DocumentBatchWrite)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe BatchWriteHandle* SetBatchWrite(BatchWriteHandle* p, Amazon.DynamoDBv2.DocumentModel.DocumentBatchWrite t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)p));
        handle.Target = t;
        return p;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeBatchWrite(BatchWriteHandle* p)
    {
        GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
        *(int*)p = 0;
        return;
    }

    /// <summary>
    /// GCHandle.Alloc(null) gives a normal handle with no target. Its value is stored as a 32-bit
    /// int in the 4-byte slot, and SetBatchWrite later replaces the target.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe BatchWriteHandle* AllocBatchWrite(BatchWriteHandle* p)
    {
        *(int*)p = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return p;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeStreamWriter(StreamWriterHandle* p)
    {
        GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
        *(int*)p = 0;
        return;
    }

    /// <summary>
    /// Each Free must match exactly one Alloc. Afterwards the slot holds 0, and GCHandle.FromIntPtr
    /// on that value throws InvalidOperationException.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeTable(TableHandle* p)
    {
        GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
        *(int*)p = 0;
        return;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeDynamoClient(DynamoClientHandle* p)
    {
        GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
        *(int*)p = 0;
        return;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeServerInfo(ServerInfoHandle* p)
    {
        GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
        *(int*)p = 0;
        return;
    }

    /// <summary>
    /// ConstructMrUser allocates this slot at offset 52 empty. SetServerInfo fills it, and until
    /// then GetServerList returns "[]".
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe ServerInfoHandle* AllocServerInfo(ServerInfoHandle* p)
    {
        *(int*)p = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return p;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeResponse(ResponseHandle* p)
    {
        GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
        *(int*)p = 0;
        return;
    }

    /// <summary>
    /// Allocates an empty response slot; it must be released with FreeResponse.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe ResponseHandle* AllocResponse(ResponseHandle* p)
    {
        *(int*)p = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return p;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeLambdaClient(LambdaClientHandle* p)
    {
        GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
        *(int*)p = 0;
        return;
    }

    /// <summary>
    /// Allocates an empty slot for a Lambda client; it must be released with FreeLambdaClient.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe LambdaClientHandle* AllocLambdaClient(LambdaClientHandle* p)
    {
        *(int*)p = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return p;
    }

    /// <summary>
    /// The target can be any object. GetSasToken, AddRoute, GetRoutesInfo and StartServer call
    /// methods on it through the Type at offset 36, so both slots must be set before those calls.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe ServerObjectHandle* SetServerObject(ServerObjectHandle* p, object t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)p));
        handle.Target = t;
        return p;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeServerObject(ServerObjectHandle* p)
    {
        GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
        *(int*)p = 0;
        return;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe ServerObjectHandle* AllocServerObject(ServerObjectHandle* p)
    {
        *(int*)p = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return p;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Type GetServerTypeValue(ServerTypeHandle* p)
    {
        return (System.Type)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe ServerTypeHandle* SetServerType(ServerTypeHandle* p, System.Type t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)p));
        handle.Target = t;
        return p;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeServerType(ServerTypeHandle* p)
    {
        GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
        *(int*)p = 0;
        return;
    }

    /// <summary>
    /// ConstructMrUser allocates this slot at offset 36 empty. SetServerType must run before any
    /// reflected call, or GetMethod is called on null.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe ServerTypeHandle* AllocServerType(ServerTypeHandle* p)
    {
        *(int*)p = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return p;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeCognitoUser(CognitoUserHandle* p)
    {
        GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
        *(int*)p = 0;
        return;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe CognitoUserHandle* AllocCognitoUser(CognitoUserHandle* p)
    {
        *(int*)p = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return p;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeRegion(RegionHandle* p)
    {
        GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
        *(int*)p = 0;
        return;
    }

    /// <summary>
    /// Offset 16 holds the size. Example: size 10 resized to 4 sets the size to 4 and writes 0 at
    /// index 4, while size 4 resized to 7 appends three copies of _Ch.
    /// </summary>
    internal static unsafe void ResizeString(std.basic_string* p, uint _New_size, sbyte _Ch)
    {
        uint _Old_size;
        _Old_size = (uint)((*((int*)((byte*)p + 16))));
        // Shrinking only moves the size and rewrites the terminator. Growing appends copies of
        // _Ch.
        if ((_New_size) <= (_Old_size))
        {
            *((int*)((byte*)p + 16)) = (int)(_New_size);
            *(((sbyte*)GetStringData((std._String_val*)p)) + (_New_size)) = 0;
        }
        else
        {
            AppendChars(p, (_New_size) - (_Old_size), _Ch);
        }
    }

    /// <summary>
    /// The server list comes from the info at offset 52, so SetServerInfo must have run first.
    /// </summary>
    internal static unsafe string GetSasToken(MrUser* p, string name, string path)
    {
        object[] sasArgs;
        ServerData3 server = null;
        // The first server whose name matches is used, and null entries are skipped.
        foreach (ServerData3 s in GetServerInfo((ServerInfoHandle*)((byte*)p + 52)).Servers)
        {
            if ((s) != (null))
            {
                if ((s.Name) == (name))
                {
                    server = s;
                    break;
                }
            }
        }
        // When no server has the name, the method returns an empty string rather than a token.
        if ((server) == (null))
        {
            System.Console.WriteLine("Error: No se encontró el servidor con el nombre especificado.");
            return "";
        }
        // The URL and path are joined with no separator, so the path must supply its own leading
        // slash if one is needed. The literal "rmsas" and the server's Rmsas value follow in that
        // order.
        sasArgs = new object[]{server.Url + path, "rmsas", server.Rmsas};
        // The token method is found by name through reflection on the type at offset 36 and
        // invoked on the object at offset 40.
        string sasToken5 = GetServerType((ServerTypeHandle*)((byte*)p + 36)).GetMethod("GenerateSasToken").Invoke(GetServerObject((ServerObjectHandle*)((byte*)p + 40)), sasArgs).ToString();
        System.Console.WriteLine("Token SAS generado.");
        return sasToken5;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe ServerInfoResponse3 GetServerInfo(ServerInfoHandle* p)
    {
        return (ServerInfoResponse3)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe object GetServerObject(ServerObjectHandle* p)
    {
        return GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Type GetServerType(ServerTypeHandle* p)
    {
        return (System.Type)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
    }

    internal static unsafe string ListFiles(MrUser* p, string key)
    {
        List<Entrada> ls = new List<Entrada>(0);
        try
        {
            // Offset 32 is the login flag. Without it the caller gets this message instead of
            // JSON.
            if (*((byte*)p + 32) == 0)
            {
                throw new System.Exception("El usuario no esta autentificado");
            }
            // A new S3 client is built on every call from the same Cognito credentials and region
            // as DynamoDB.
            Amazon.S3.AmazonS3Client s3Client = new Amazon.S3.AmazonS3Client(GetCognitoCredentials(p), GetRegion((RegionHandle*)p));
            Amazon.S3.Model.ListObjectsV2Request listObjectRequest = new Amazon.S3.Model.ListObjectsV2Request();
            listObjectRequest.BucketName = "mrapp";
            // Despite the variable name, the prefix root is the company string at offset 16, so
            // listings are limited to that folder.
            StringHandle* _uri_user = (StringHandle*)((byte*)p + 16);
            listObjectRequest.Prefix = System.String.Format("{0}/{1}", GetString(_uri_user), key);
            // The prefix is "{user}/{key}", and this length strips "user/" from each key. For
            // example, user "acme" gives 5, so "acme/docs/a.txt" becomes "docs/a.txt".
            int _pref = GetString(_uri_user).Length + 1;
            Amazon.S3.Model.ListObjectsV2Response response = null;
            // Listing continues with the continuation token until S3 reports that no more results
            // remain.
            do
            {
                response = s3Client.ListObjectsV2(listObjectRequest);
                // A page with no objects may arrive as null; the empty list stands in for it so
                // that the loop does nothing.
                foreach (Amazon.S3.Model.S3Object s3Object in response.S3Objects ?? new List<Amazon.S3.Model.S3Object>())
                {
                    Entrada entrada = new Entrada();
                    entrada.name = s3Object.Key.Substring(_pref);
                    // The "s" format gives a sortable local time without an offset, such as
                    // 2024-03-05T14:07:09.
                    entrada.modified = s3Object.LastModified?.ToString("s");
                    // The size is sent as a decimal string of the object's byte count.
                    entrada.size = s3Object.Size.ToString();
                    entrada.etag = s3Object.ETag;
                    ls.Add(entrada);
                }
                // Each request carries the token from the previous page, so no object is listed
                // twice.
                listObjectRequest.ContinuationToken = response.NextContinuationToken;
            }
            while (response.IsTruncated == true);
        }
        catch (System.Exception ex)
        {
            return ex.Message;
        }
        // An empty listing serializes to "[]".
        return Newtonsoft.Json.JsonConvert.SerializeObject(ls);
    }

    /// <summary>
    /// Example: a single server named "a" with a null URL gives [{"nombre":"a","url":"NoUrl"}].
    /// </summary>
    internal static unsafe string GetServerList(MrUser* p)
    {
        ServerInfoHandle* serverInfo = (ServerInfoHandle*)((byte*)p + 52);
        // Null servers are skipped and missing fields get placeholder values. With no server info
        // the result is "[]".
        if (GetServerInfoValue(serverInfo) != null && GetServerInfo(serverInfo).Servers != null)
        {
            System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> servers = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>();
            foreach (ServerData3 s in GetServerInfo(serverInfo).Servers)
            {
                if ((s) != (null))
                {
                    System.Collections.Generic.Dictionary<string, string> server = new System.Collections.Generic.Dictionary<string, string>();
                    server["nombre"] = (s.Name != null) ? s.Name : "Unnamed";
                    server["url"] = (s.Url != null) ? s.Url : "NoUrl";
                    servers.Add(server);
                }
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(servers);
        }
        return "[]";
    }

    internal static unsafe string GetServerUrl(MrUser* p)
    {
        // Returns an empty string when not logged in.
        return (!(*(bool*)((byte*)p + 32)) ? "" : GetServerInfo((ServerInfoHandle*)((byte*)p + 52)).ServerInfo.Url);
    }

    /// <summary>
    /// The five strings are passed in this order to the server object's AddRoute: method, path,
    /// class name, method name and the last string argument.
    /// </summary>
    internal static unsafe string AddRoute(MrUser* p, string method, string path, string clsName, string methName, string jsd)
    {
        object[] args;
        args = new object[]{method, path, clsName, methName, jsd};
        // The string returned by the reflected call is passed through, and a missing method makes
        // this call throw.
        return ((string)(GetServerType((ServerTypeHandle*)((byte*)p + 36)).GetMethod("AddRoute").Invoke(GetServerObject((ServerObjectHandle*)((byte*)p + 40)), args)));
    }

    /// <summary>
    /// tipo is boxed and passed as the single argument to GetRoutesInfo on the server object; the
    /// result is cast to string.
    /// </summary>
    internal static unsafe string GetRoutesInfo(MrUser* p, int tipo)
    {
        object[] args;
        args = new object[]{tipo};
        return ((string)(GetServerType((ServerTypeHandle*)((byte*)p + 36)).GetMethod("GetRoutesInfo").Invoke(GetServerObject((ServerObjectHandle*)((byte*)p + 40)), args)));
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool StartServer(MrUser* p, string RedirectTo)
    {
        object[] args;
        // On failure the reason is stored at offset 24, which GetInfo returns as "LastError".
        if (*((byte*)p + 32) == 0)
        {
            SetString((StringHandle*)((byte*)p + 24), "No esta autentificado");
            return false;
        }
        ServerInfoHandle* serverInfo = (ServerInfoHandle*)((byte*)p + 52);
        // A server starts only when this machine has server info with a non-empty URL.
        if (GetServerInfo(serverInfo).ServerInfo != null && GetServerInfo(serverInfo).ServerInfo.Url != "")
        {
            // The arguments are the URL, the literal "rmsal", the Rmsal value and RedirectTo, in
            // that order. The result of LevantaServidor3 is unboxed to bool.
            args = new object[]{GetServerInfo(serverInfo).ServerInfo.Url, "rmsal", GetServerInfo(serverInfo).ServerInfo.Rmsal, RedirectTo};
            return ((bool)(GetServerType((ServerTypeHandle*)((byte*)p + 36)).GetMethod("LevantaServidor3").Invoke(GetServerObject((ServerObjectHandle*)((byte*)p + 40)), args)));
        }
        else
        {
            SetString((StringHandle*)((byte*)p + 24), "Este equipo no esta configurado para ser un servidor");
            return false;
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe ServerInfoResponse3 GetServerInfoValue(ServerInfoHandle* p)
    {
        return (ServerInfoResponse3)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe ServerInfoHandle* SetServerInfo(ServerInfoHandle* p, ServerInfoResponse3 t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)p));
        handle.Target = t;
        return p;
    }

    /// <summary>
    /// The digest covers the UTF-8 bytes of value; p is not read.
    /// </summary>
    internal static unsafe string HashValue(MrUser* p, string value)
    {
        System.Security.Cryptography.HashAlgorithm hash = System.Security.Cryptography.MD5.Create();
        // An MD5 digest of 16 bytes in Base64 is always 24 characters, ending in "==".
        return Convert.ToBase64String(hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(value)));
    }

    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Assert, UnmanagedCode = true)]
    internal static unsafe int TerminateOnCxxException(_EXCEPTION_POINTERS* pExPtrs)
    {
        EHExceptionRecord* pExcept;
        // The first field of _EXCEPTION_POINTERS is the exception record, and the second, at byte
        // 4, is the context. Both are placed in the runtime's current-exception slots before
        // terminate.
        pExcept = *((EHExceptionRecord**)pExPtrs);
        // Only the one exception code this filter handles is acted on. Any other code returns 0,
        // so the search for a handler continues.
        if ((*(int*)pExcept) != (-529697949))
        {
            return 0;
        }
        *__current_exception() = pExcept;
        *__current_exception_context() = *((void**)((byte*)pExPtrs + 4));
        // terminate does not return; the return after it only completes the method.
        terminate();
        return 0;
    }

    /// <summary>
    /// Returns the handle boxed as a ValueType, or null when no lock has been created.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe System.ValueType GetLockHandle()
    {
        if ((lockHandle) != (null))
        {
            // A null return means the lock has not been created yet.
            return (System.ValueType)GCHandle.FromIntPtr(new IntPtr(lockHandle));
        }
        return null;
    }

    /// <summary>
    /// lockHandle is cleared first so that AllocLockHandle starts from no handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void SetLockObject(object value)
    {
        lockHandle = (void*)(System.IntPtr.Zero);
        AllocLockHandle(value);
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsLockInitialized()
    {
        return GetLockObject() != null;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void AddLockRef()
    {
        // The first reference creates the lock object and resets the count, so the count starts at
        // 1.
        if (!IsLockInitialized())
        {
            SetLockObject(new object());
            lockRefCount = 0;
        }
        lockRefCount++;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void RemoveLockRef()
    {
        // The final release tears the lock down. Unbalanced calls would drive the count below
        // zero.
        if ((--lockRefCount) == 0)
        {
            FreeLockHandle();
        }
    }

    /// <summary>
    /// Monitor.Enter blocks until the lock is free. Each call must be matched by ExitLock on the
    /// same thread.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void EnterLock()
    {
        Monitor.Enter(GetLockObject());
        return;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void ExitLock()
    {
        Monitor.Exit(GetLockObject());
        return;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryEnterLock()
    {
        bool lockTaken = false;
        // These do nothing when no lock exists, and the caller must check the return value.
        if (IsLockInitialized())
        {
            EnterLock();
            lockTaken = true;
        }
        return lockTaken;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryExitLock()
    {
        bool releaseLock = false;
        if (IsLockInitialized())
        {
            ExitLock();
            releaseLock = true;
        }
        return releaseLock;
    }

    /// <summary>
    /// Each call takes one reference and must be matched by one ReleaseLock. The result is true
    /// once a lock object exists.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool InitializeLock()
    {
        AddLockRef();
        return IsLockInitialized();
    }

    /// <summary>
    /// Drops one reference; after the last one the lock is freed and TryEnterLock returns false.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void ReleaseLock()
    {
        RemoveLockRef();
        return;
    }

    /// <summary>
    /// Appends func to a growable array of function pointers. The caller passes the size and both
    /// encoded ends by reference, so this one routine serves both the module list and the domain
    /// list.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static unsafe int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
    {
        const int Succeeded = 0;
        const int Failed = -1;

        delegate*<void>* onexitbegin;
        delegate*<void>* onexitend;
        int current_exit_list_size;
        void* realloc_result;
        void* realloc_base;
        uint exit_list_size;
        uint realloc_size_increment;

        delegate*<void> registered_func = null;

        if (func == null)
        {
            return Failed;
        }

        // Registration fails with -1 if the lock was never initialized or if func is null.
        if (TryEnterLock())
        {
            try
            {
                try
                {
                    // Both list ends are stored encoded by EncodePointer, so they must be decoded
                    // before use and encoded again before being stored.
                    onexitbegin = (delegate*<void>*)DecodePointer(*__ponexitbegin_e);
                    onexitend = (delegate*<void>*)DecodePointer(*__ponexitend_e);

                    // current_exit_list_size is in bytes. Example: capacity 32 with all 32 slots
                    // used is 128 bytes, which shifts to 32, and 31 < 32 so the list grows; with
                    // 31 used, 31 < 31 is false and no growth happens.
                    current_exit_list_size = (int)((byte*)onexitend - (byte*)onexitbegin);
                    // The stored sizes count 4-byte entries, and the byte span shifted right by 2
                    // gives the number of entries in use. The list grows only when every slot is
                    // taken.
                    if ((uint)((*__pexit_list_size) - 1) < ((uint)(current_exit_list_size) >> 2))
                    {
                        try
                        {
                            // The list grows by its current size, capped at 2048 bytes per step.
                            // For example, 32 entries (128 bytes) grow to 256 bytes and 64
                            // entries.
                            exit_list_size = (*__pexit_list_size) << 2;

                            if (exit_list_size < 2048)
                            {
                                realloc_size_increment = exit_list_size;
                            }
                            else
                            {
                                realloc_size_increment = 2048u;
                            }

                            // ReAllocHGlobal throws OutOfMemoryException when it cannot grow the
                            // block, which leads to the smaller retry below. Example: 1000 entries
                            // (4000 bytes) plus the 2048-byte cap asks for 6048 bytes.
                            realloc_result = Marshal.ReAllocHGlobal(new IntPtr(onexitbegin), new IntPtr((int)(exit_list_size + realloc_size_increment))).ToPointer();
                            // The block may have moved, so the end is rebuilt from the new base
                            // plus the byte length in use.
                            onexitend = (delegate*<void>*)((byte*)realloc_result + current_exit_list_size);

                            onexitbegin = (delegate*<void>*)realloc_result;
                            // The entry count grows by the same rule counted in entries: 1000
                            // entries add the 512 cap and give 1512, which equals 6048 / 4. For 32
                            // entries the count becomes 64.
                            exit_list_size = *__pexit_list_size;
                            if (512 < exit_list_size)
                            {
                                realloc_size_increment = 512u;
                            }
                            else
                            {
                                realloc_size_increment = exit_list_size;
                            }
                            *__pexit_list_size = exit_list_size + realloc_size_increment;
                        }
                        catch (System.OutOfMemoryException)
                        {
                            // If the full growth fails, a smaller reallocation of four more
                            // 4-byte entries is tried, matching the size added below, and the
                            // end pointer is moved by the same offset as the base.
                            realloc_base = Marshal.ReAllocHGlobal(new IntPtr(onexitbegin), new IntPtr((int)(((*__pexit_list_size) << 2) + 16))).ToPointer();
                            // Example: capacity 32 asks for 32 * 4 + 16 = 144 bytes and ends with
                            // a capacity of 36.
                            onexitend = (delegate*<void>*)((byte*)realloc_base - (byte*)onexitbegin + (byte*)onexitend);

                            onexitbegin = (delegate*<void>*)realloc_base;
                            *__pexit_list_size += 4;
                        }
                    }

                    *onexitend = func;
                    // Advances past the slot just filled, so the end again points at the first
                    // free entry.
                    onexitend += 1;
                    registered_func = func;

                    *__ponexitbegin_e = (delegate*<void>*)EncodePointer(onexitbegin);
                    *__ponexitend_e = (delegate*<void>*)EncodePointer(onexitend);
                }
                catch (System.OutOfMemoryException)
                {
                }
            }
            finally
            {
                // Runs in the finally block so that the lock is released even when an exception
                // leaves the try.
                TryExitLock();
            }

            // The callback counts as registered only if the store above ran without an
            // out-of-memory error.
            if (registered_func != null)
            {
                return Succeeded;
            }
        }

        return Failed;
    }

    /// <summary>
    /// The module list gets its first block only when InitializeLock returns true. The result is 1
    /// in that case and 0 otherwise.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe int _initatexit_m()
    {
        const int AllowOneInitialization = 1;

        bool unused = true;

        int result = 0;

        if (InitializeLock() == unused)
        {
            System.IntPtr p;

            // 128 bytes hold 32 entries of 4 bytes each, which matches the initial size of 32.
            p = Marshal.AllocHGlobal(128);
            __onexitbegin_m = (delegate*<void>*)EncodePointer(((void*)(p)));
            __onexitend_m = __onexitbegin_m;

            __exit_list_size = 32u;

            result = AllowOneInitialization;
        }

        return result;
    }

    /// <summary>
    /// Unlike _initatexit_m, this always returns 1, even when no lock was available and no block
    /// was allocated.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain()
    {
        const bool unused = true;

        if (InitializeLock() == unused)
        {
            System.IntPtr t;

            // 128 bytes give 32 four-byte slots, which matches __exit_list_size_app_domain below.
            t = Marshal.AllocHGlobal(128);

            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(t.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;

            __exit_list_size_app_domain = 32u;
        }

        return 1;
    }

    /// <summary>
    /// The message is fixed, and both the original and the nested exception are kept on the thrown
    /// exception.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(System.Exception innerException, System.Exception nestedException)
    {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(string errorMessage, System.Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// InitializeUninitializer passes DomainUnload here so that it runs when the domain unloads.
    /// </summary>
    internal static void RegisterModuleUninitializer(System.EventHandler handler)
    {
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Guid ToGuid(_GUID* guid)
    {
        // This reads the native GUID layout: a 4-byte field, two 2-byte fields, then 8 single
        // bytes.
        System.Guid result = new System.Guid((uint)(*((int*)guid)), *((ushort*)((byte*)guid + 4)), *((ushort*)((byte*)guid + 6)), *((byte*)guid + 8), *((byte*)guid + 9), *((byte*)guid + 10), *((byte*)guid + 11), *((byte*)guid + 12), *((byte*)guid + 13), *((byte*)guid + 14), *((byte*)guid + 15));
        return result;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        uint __scrt_native_dllmain_reason_local_copy = __scrt_native_dllmain_reason;
        // Reasons 0 and 1 are the process detach and attach notifications, when managed code must
        // not run.
        switch (__scrt_native_dllmain_reason_local_copy)
        {
            case 0:
            case 1:
            {
                return false;
            }
        }
        return true;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe int KeepAliveCallback(void* cookie)
    {
        // The call only keeps this method from being optimized away, and the return value of 0 is
        // fixed.
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// Initialization is needed if the per-process part exists and has not run, or if the native
    /// part exists, has not run, and the native start-up state is still uninitialized.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsInitializationRequired()
    {
        return (HasPerProcess() && !initializedPerProcess) || (HasNative() && !initializedNative && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool GetStartupFlag()
    {
        return startupFlag;
    }

    /// <summary>
    /// Each reset helper here returns one start-up marker to 0, false or Progress.None and does
    /// nothing else.
    /// </summary>
    internal static void ResetInitialized()
    {
        isInitialized = 0;
    }

    internal static void ResetUninitialized()
    {
        isUninitialized = 0;
    }

    internal static void ResetNativeInitialized()
    {
        isNativeInitialized = false;
    }

    internal static void ResetPerProcessProgress()
    {
        perProcessProgress = CrtImplementationDetails.Progress.None;
    }

    internal static void ResetPerAppDomainProgress()
    {
        perAppDomainProgress = CrtImplementationDetails.Progress.None;
    }

    internal static void ResetVtableProgress()
    {
        vtableProgress = CrtImplementationDetails.Progress.None;
    }

    internal static void ResetNativeProgress()
    {
        nativeProgress = CrtImplementationDetails.Progress.None;
    }

    /// <summary>
    /// Stores the message first, so a failure in InitializeDefaultDomainNative is reported with
    /// this stage text by InitializeLanguageSupport.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe void InitializeDefaultDomain(CrtImplementationDetails.LanguageSupport* p)
    {
        SetHandleString((StringHandle*)p, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultDomainNative();
    }

    /// <summary>
    /// Stores the message for this stage, then registers DomainUnload for unload events.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void InitializeUninitializer(CrtImplementationDetails.LanguageSupport* p)
    {
        SetHandleString((StringHandle*)p, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new System.EventHandler(DomainUnload));
    }

    /// <summary>
    /// Runs the per-domain exit callbacks registered through _atexit_helper.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static void RunAppExitCallbacks()
    {
        _app_exit_callback();
    }

    [System.Security.SecurityCritical]
    internal static unsafe int ProcessExitCallback(void* cookie)
    {
        _exit_callback();
        // Startup flags are cleared after the exit callbacks run. Native teardown happens only if
        // this module started the native runtime.
        initializedPerProcess = false;
        if (initializedNativeFromCctor)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            initializedNativeFromCctor = false;
        }
        initializedNative = false;
        return 0;
    }

    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void DomainUnload(object A_0, System.EventArgs A_1)
    {
        // The exchange lets the unload work run at most once per domain, and only after
        // initialization.
        if (isInitialized != 0 && Interlocked.Exchange(ref isUninitialized, 1) == 0)
        {
            // Only the last domain to leave runs the final step after the exit callbacks.
            bool isAppDomainEmpty = Interlocked.Decrement(ref domainCount) == 0;

            RunAppExitCallbacks();
            if (isAppDomainEmpty)
            {
                UninitializeDefaultDomain();
            }
        }
    }

    /// <summary>
    /// Called only after the domain count was raised. An exception during cleanup is wrapped
    /// together with the original load failure.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void Cleanup(CrtImplementationDetails.LanguageSupport* p, System.Exception innerException)
    {
        try
        {
            bool isAppDomainEmpty = Interlocked.Decrement(ref domainCount) == 0;

            RunAppExitCallbacks();
            if (isAppDomainEmpty)
            {
                UninitializeDefaultDomain();
            }
        }
        catch (System.Exception nestedException)
        {
            ThrowNestedModuleLoadException(innerException, nestedException);
        }
    }

    /// <summary>
    /// The first 4 bytes of p become the string slot for stage messages, and
    /// DestructLanguageSupport frees it.
    /// </summary>
    [System.Security.SecurityCritical]
    internal static unsafe CrtImplementationDetails.LanguageSupport* ConstructLanguageSupport(CrtImplementationDetails.LanguageSupport* p)
    {
        AllocHandleString((StringHandle*)p);
        return p;
    }

    [System.Security.SecurityCritical]
    internal static unsafe void DestructLanguageSupport(CrtImplementationDetails.LanguageSupport* p)
    {
        FreeHandleString((StringHandle*)p);
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void InitializeLanguageSupport(CrtImplementationDetails.LanguageSupport* p)
    {
        bool isInitializedInCurrentAppDomain = false;

        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // The message is set before each stage so that a failure reports the stage that was
            // reached.
            SetHandleString((StringHandle*)p, "The C++ module failed to load.\n");

            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // The counter is incremented in a finally block so that an asynchronous abort cannot
            // split the increment from setting the flag. Cleanup then undoes only what actually
            // happened.
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref domainCount);
                isInitializedInCurrentAppDomain = true;
            }
            // Any exception from the stages reaches the catch below while the most recent stage
            // message is still in the slot.
            RunInitializationStages(p);
        }
        catch (System.Exception ex)
        {
            // The shared counter is decremented only if this domain already incremented it.
            if (isInitializedInCurrentAppDomain)
            {
                Cleanup(p, ex);
            }
            // The stage text becomes the exception message, and the original failure is kept as
            // the inner exception.
            ThrowModuleLoadException(GetHandleString((StringHandle*)p), ex);
        }
    }

    /// <summary>
    /// Same pattern as GetString: the slot must come from AllocHandleString, and an empty slot
    /// gives null.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe string GetHandleString(StringHandle* p)
    {
        return (string)GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe StringHandle* SetHandleString(StringHandle* p, string t)
    {
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)p));
        handle.Target = t;
        return p;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeHandleString(StringHandle* p)
    {
        GCHandle.FromIntPtr(new IntPtr(*(int*)p)).Free();
        *(int*)p = 0;
        return;
    }

    /// <summary>
    /// ConstructLanguageSupport and ConstructMrUser both use this to create empty string slots.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe StringHandle* AllocHandleString(StringHandle* p)
    {
        *(int*)p = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null));
        return p;
    }

    /// <summary>
    /// The module that contains the ThisModule type is the one whose metadata tokens ResolveMethod
    /// resolves.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static System.ModuleHandle GetThisModuleHandle()
    {
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe delegate*<void*> ResolveMethod(delegate*<void*> methodToken)
    {
        // The token is resolved against this module only, so tokens from other modules are invalid
        // here.
        System.RuntimeMethodHandle handle = GetThisModuleHandle().ResolveMethodHandle((int)(void*)methodToken);
        // GetFunctionPointer returns the entry address of the resolved method as a native function
        // pointer.
        return (delegate*<void*>)handle.GetFunctionPointer().ToPointer();
    }
}

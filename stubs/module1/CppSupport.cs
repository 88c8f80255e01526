// Stand-ins for the C++/CLI support library (`CrtImplementationDetails`), the C runtime's structs and startup state, and
// libcurl's enums, which the decompiled Module1 names but which live outside its own code. Only
// what the code uses is here.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CrtImplementationDetails
{
    internal enum Progress { None }

    /// <summary>Holds the handle of the failure message at offset 0.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct LanguageSupport { }

    internal sealed class ThisModule { }

    internal class ModuleLoadException : Exception
    {
        internal ModuleLoadException(string message) : base(message) { }
        internal ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        internal ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException) { NestedException = nestedException; }

        internal Exception NestedException { get; }
    }

    /// <summary>Runs the registered handlers, last first, when the domain unloads or the process exits.</summary>
    internal sealed class ModuleUninitializer
    {
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();
        readonly List<EventHandler> handlers = new List<EventHandler>();

        ModuleUninitializer()
        {
            AppDomain.CurrentDomain.DomainUnload += Run;
            AppDomain.CurrentDomain.ProcessExit += Run;
        }

        internal void AddHandler(EventHandler handler)
        {
            lock (handlers) handlers.Add(handler);
        }

        void Run(object sender, EventArgs e)
        {
            EventHandler[] now;
            lock (handlers) { now = handlers.ToArray(); handlers.Clear(); }
            for (int i = now.Length - 1; i >= 0; i--) now[i](sender, e);
        }
    }
}

internal enum curl_infotype { CURLINFO_TEXT, CURLINFO_HEADER_IN, CURLINFO_HEADER_OUT, CURLINFO_DATA_IN, CURLINFO_DATA_OUT, CURLINFO_SSL_DATA_IN, CURLINFO_SSL_DATA_OUT, CURLINFO_END }

internal enum CURLcode { CURLE_OK }

internal enum __scrt_native_startup_state { uninitialized, initializing, initialized }

/// <summary>Exception record pointer at 0, context pointer at 4.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct _EXCEPTION_POINTERS { }

/// <summary>Exception code at 0.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct EHExceptionRecord { }

internal struct _GUID { }

internal struct __std_exception_data { }

internal struct _s__ThrowInfo { }

using System.Runtime.InteropServices;

namespace PeekSentry.WPF.Services.Interop;

/// <summary>
/// Entry points of the native detection engine; apart from create and destroy everything travels
/// as UTF-8 JSON, so one invoke call serves every command.
/// </summary>
internal static class RustGuardNativeMethods
{
    private const string LibraryName = "peek_sentry";

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    public static extern RustGuardRuntimeSafeHandle peek_sentry_runtime_create();

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    public static extern void peek_sentry_runtime_destroy(nint runtime);

    /// <summary>
    /// Takes a null-terminated UTF-8 JSON request; the returned reply belongs to the engine and
    /// must go back through peek_sentry_string_free.
    /// </summary>
    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    public static extern nint peek_sentry_runtime_invoke(RustGuardRuntimeSafeHandle runtime, byte[] requestUtf8);

    [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
    public static extern void peek_sentry_string_free(nint reply);
}

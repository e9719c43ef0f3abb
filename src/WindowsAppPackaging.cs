/*
 * Detects whether the process has package identity by asking kernel32 once, when the type first
 * loads, for the current package family name and caching it; the app counts as packaged only when
 * that name is non-blank.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace PeekSentry.WPF;

internal static class WindowsAppPackaging
{
    private const int AppModelErrorNoPackage = 15700;
    private const int ErrorInsufficientBuffer = 122;

    public static bool IsPackagedApp => !string.IsNullOrWhiteSpace(PackageFamilyName);

    private static string? TryGetPackageFamilyName()
    {
        // The first call passes no buffer and only asks for the needed length; error 15700 means
        // no package, and any result other than buffer-too-small gives null.
        var length = 0;
        var result = GetCurrentPackageFamilyName(ref length, null);
        if (result == AppModelErrorNoPackage)
        {
            return null;
        }

        if (result != ErrorInsufficientBuffer || length <= 0)
        {
            return null;
        }

        var buffer = new StringBuilder(length);
        // The second call fills a buffer sized from the first call; a nonzero result or empty text
        // counts as not packaged.
        result = GetCurrentPackageFamilyName(ref length, buffer);
        if (result != 0 || buffer.Length == 0)
        {
            return null;
        }

        return buffer.ToString();
    }

    [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
    private static extern int GetCurrentPackageFamilyName(ref int packageFamilyNameLength, StringBuilder? packageFamilyName);

    public static string? PackageFamilyName { get; } = TryGetPackageFamilyName();
}

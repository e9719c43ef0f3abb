/*
 * Finds a per-user folder for runtime data under the local application data folder, or inside the
 * package's LocalState folder when the app is packaged. It creates that folder and copies in any
 * files from a RuntimeData folder beside the executable, keeping files already there.
 * RootDirectory and GetRuntimeDataPath both go through one double-checked lock. The first caller
 * on any thread therefore does the resolving, creating and copying, and later callers only read
 * the cached root.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace PeekSentry.WPF;

internal static class RuntimePaths
{
    private const string RuntimeDataDirectoryName = "RuntimeData";
    private static readonly object _initLock = new();
    /// <summary>
    /// Null until initialization finishes; once set it never changes for the life of the process.
    /// </summary>
    private static string? _runtimeRoot;

    public static string RootDirectory
    {
        get
        {
            EnsureInitialized();
            return _runtimeRoot!;
        }
    }

    public static bool IsPackagedApp => WindowsAppPackaging.IsPackagedApp;

    /// <summary>
    /// Joins the segments onto the root in order, so ("logs", "a.txt") gives root\logs\a.txt and no
    /// segments gives the root itself; it does not create the joined folders, and a rooted segment
    /// replaces what came before, as Path.Combine does.
    /// </summary>
    public static string GetRuntimeDataPath(params string[] segments)
    {
        EnsureInitialized();

        var path = _runtimeRoot!;
        foreach (var segment in segments)
        {
            path = Path.Combine(path, segment);
        }

        return path;
    }

    /// <summary>
    /// Initialize runtime paths on a background thread so the path resolution
    /// and legacy data migration don't block the UI thread during startup.
    /// </summary>
    public static Task InitializeAsync()
    {
        return Task.Run(EnsureInitialized);
    }

    /// <summary>
    /// Resolves, creates and migrates the root synchronously for callers that arrive before
    /// InitializeAsync takes the lock; a caller that arrives while it runs waits for it. The root is
    /// published only once its folder exists and legacy data is copied.
    /// </summary>
    private static void EnsureInitialized()
    {
        // Unlocked check is the fast path after initialization; the second check inside the lock
        // stops a thread that waited from repeating the work.
        if (_runtimeRoot is null)
        {
            lock (_initLock)
            {
                if (_runtimeRoot is null)
                {
                    var runtimeRoot = ResolveRuntimeRoot();
                    Directory.CreateDirectory(runtimeRoot);
                    TryMigrateLegacyRuntimeData(runtimeRoot);
                    _runtimeRoot = runtimeRoot;
                }
            }
        }
    }

    private static string ResolveRuntimeRoot()
    {
        var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        // Anything else, including a packaged app with a blank name, falls back to the plain
        // per-user folder.
        if (WindowsAppPackaging.IsPackagedApp &&
            !string.IsNullOrWhiteSpace(WindowsAppPackaging.PackageFamilyName))
        {
            return Path.Combine(
                localAppData,
                "Packages",
                WindowsAppPackaging.PackageFamilyName,
                "LocalState",
                "PeekSentry",
                RuntimeDataDirectoryName);
        }

        return Path.Combine(localAppData, "PeekSentry", RuntimeDataDirectoryName);
    }

    private static void TryMigrateLegacyRuntimeData(string runtimeRoot)
    {
        // Any failure while copying is swallowed, so initialization still publishes the root with
        // whatever files were already copied.
        try
        {
            var legacyRuntimeRoot = Path.Combine(AppContext.BaseDirectory, RuntimeDataDirectoryName);
            // Skips when there is no legacy folder or when it is the same place as the root,
            // compared by full path and ignoring case, so a folder is never copied onto itself.
            if (!Directory.Exists(legacyRuntimeRoot) ||
                string.Equals(Path.GetFullPath(legacyRuntimeRoot), Path.GetFullPath(runtimeRoot), StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            CopyDirectoryContents(legacyRuntimeRoot, runtimeRoot);
        }
        catch
        {
        }
    }

    private static void CopyDirectoryContents(string sourceDirectory, string targetDirectory)
    {
        Directory.CreateDirectory(targetDirectory);

        foreach (var sourceFile in Directory.EnumerateFiles(sourceDirectory, "*", SearchOption.AllDirectories))
        {
            var relativePath = Path.GetRelativePath(sourceDirectory, sourceFile);
            var targetFile = Path.Combine(targetDirectory, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(targetFile)!);

            // Existing targets are kept, so the copy can run again on each process start and only
            // adds missing files.
            if (!File.Exists(targetFile))
            {
                File.Copy(sourceFile, targetFile, overwrite: false);
            }
        }
    }
}

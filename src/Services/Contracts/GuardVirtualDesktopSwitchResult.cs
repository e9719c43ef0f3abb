/*
 * Immutable positional record with value equality, holding two flags, a desktop count, a nullable
 * current desktop number and status text.
 */
namespace PeekSentry.WPF.Services.Contracts;

public sealed record GuardVirtualDesktopSwitchResult(
    bool Success,
    bool IsSupported,
    int DesktopCount,
    int? CurrentDesktopNumber,
    string StatusText);

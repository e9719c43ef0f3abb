/*
 * Immutable records holding radar presence-monitoring settings plus point-in-time snapshots of
 * radar state and virtual desktop support.
 */
namespace PeekSentry.WPF.Services.Contracts;

/// <summary>
/// Defaults leave monitoring disabled, and distances are in meters; nothing here checks that
/// MinDistanceMeters stays below MaxDistanceMeters.
/// </summary>
public sealed record GuardRadarMonitoringOptions(
    bool Enabled = false,
    string DeviceModel = "HLK-LD2410B",
    string? PreferredPort = null,
    int BaudRate = 256_000,
    int TargetCountThreshold = 1,
    double MinDistanceMeters = 1.0,
    double MaxDistanceMeters = 10.0,
    double NearFieldExclusionMeters = 1.0);

/// <summary>
/// Distance, confidence, frame age and port are nullable, so they can be absent.
/// </summary>
public sealed record GuardRadarMonitoringSnapshot(
    bool RadarAvailable,
    bool PresenceDetected,
    int InferredTargetCount,
    bool ThresholdExceeded,
    bool MonitoringZoneHit,
    bool NearFieldOccupantExcluded,
    double? DetectionDistanceMeters,
    string DeviceModel,
    string? ConnectedPort,
    double? Confidence,
    long? LastFrameAgeMs,
    string StatusText);

/// <summary>
/// CurrentDesktopNumber is nullable independently of DesktopCount.
/// </summary>
public sealed record GuardVirtualDesktopCapabilitySnapshot(
    bool IsSupported,
    int DesktopCount,
    int? CurrentDesktopNumber,
    string StatusText);

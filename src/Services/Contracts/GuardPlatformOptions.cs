/*
 * Immutable records that carry platform state and start settings: permission and
 * startup-registration status with display text, camera preview choices, and which protection
 * sensors to turn on.
 */
namespace PeekSentry.WPF.Services.Contracts;

public sealed record GuardPermissionSnapshot(
    bool CameraAllowed,
    bool MicrophoneAllowed,
    bool NotificationsAvailable,
    string CameraStatusText,
    string MicrophoneStatusText,
    string NotificationStatusText,
    string ScreenCaptureStatusText,
    string SummaryText);

public sealed record StartupRegistrationSnapshot(
    bool IsEnabled,
    string StatusText,
    string CommandText);

public sealed record GuardCameraPreviewRequest(
    string ResolutionPreset = "Auto",
    bool IsLowResolutionHighFrameRateEnabled = false);

/// <summary>
/// When callers omit arguments, camera and microphone are on and radar is off.
/// </summary>
public sealed record GuardProtectionStartOptions(
    bool CameraEnabled = true,
    bool MicrophoneEnabled = true,
    bool RadarEnabled = false);

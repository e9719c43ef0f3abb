/*
 * Immutable record describing one camera preview attempt, with optional members defaulting to
 * null, empty or zero.
 */
namespace PeekSentry.WPF.Services.Contracts;

public sealed record GuardCameraPreviewSnapshot(
    bool CameraAvailable,
    bool PreviewFileCreated,
    string StatusText,
    string DetectorStatusText,
    string PreviewFilePath,
    byte[]? PreviewImageData = null,
    int? DetectedFaceCount = null,
    string AppliedProfileLabel = "",
    string HardwareProfileText = "",
    int AppliedFrameWidth = 0,
    int AppliedFrameHeight = 0,
    int AppliedFps = 0);

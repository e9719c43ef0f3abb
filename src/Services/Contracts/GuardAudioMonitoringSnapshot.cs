/*
 * Immutable record holding one audio reading: microphone availability, peak level, threshold flag
 * and status text.
 */
namespace PeekSentry.WPF.Services.Contracts;

public sealed record GuardAudioMonitoringSnapshot(
    bool MicrophoneAvailable,
    double PeakLevel,
    bool ThresholdExceeded,
    string StatusText);

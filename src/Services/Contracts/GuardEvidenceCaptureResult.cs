/*
 * Immutable result of an evidence capture: success flag, status text and two file paths.
 */
namespace PeekSentry.WPF.Services.Contracts;

public sealed record GuardEvidenceCaptureResult(
    bool Success,
    string StatusText,
    string FilePath,
    string SecondaryFilePath);

/*
 * Immutable records that carry ready-to-show text for dashboard tiles, status rows, timeline
 * entries and evidence files, with colors passed as hex strings. When CreatedAtLocal is omitted it
 * is DateTime.MinValue.
 */
using System;
using System.Windows.Media.Imaging;

namespace PeekSentry.WPF.ViewModels;

public sealed record DashboardMetricItem(string Title, string Value, string Detail, string AccentHex);

public sealed record DashboardStatusItem(string Title, string Value, string AccentHex);

public sealed record EvidenceTimelineItem(
    string TimeText,
    string Title,
    string Detail,
    string Category);

public sealed record EvidenceArtifactEntry(
    string FileName,
    string FilePath,
    string Category,
    string Detail,
    string AccentHex,
    string CreatedAtText,
    BitmapImage? ThumbnailImage = null,
    DateTime CreatedAtLocal = default);

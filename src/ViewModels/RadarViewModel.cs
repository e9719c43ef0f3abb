/*
 * Holds the radar settings a view edits and the latest readings it displays. Setters normalize
 * input as it arrives: text is trimmed, a blank device model falls back to the default model
 * string, and the target threshold is clamped. The summary text is rebuilt from the metre values
 * on each read.
 */
using System;
using Microsoft.Extensions.Logging;

namespace PeekSentry.WPF.ViewModels;

public sealed class RadarViewModel : ObservableObject
{
    private readonly ILogger<RadarViewModel> _logger;
    private bool _isRadarEnabled;
    private string _radarPreferredPort = string.Empty;
    private string _radarDeviceModel = "HLK-LD2410B";
    /// <summary>
    /// The distance inputs are kept as text next to the metre values below; their defaults match
    /// (1.00 and 1.0, 10.00 and 10.0), but setting one never updates the other in this class.
    /// </summary>
    private string _radarMinDistanceInput = "1.00";
    private string _radarMaxDistanceInput = "10.00";
    private double _radarMinDistanceMeters = 1.0;
    private double _radarMaxDistanceMeters = 10.0;
    private int _radarTargetCountThreshold = 1;
    private string _radarStatusText = "毫米波雷达待命";
    private int _latestRadarDetectedTargetCount;
    private double? _latestRadarDetectionDistanceMeters;
    private string _latestRadarConnectedPort = string.Empty;
    private double? _latestRadarConfidence;
    private long? _latestRadarLastFrameAgeMs;

    public RadarViewModel(ILogger<RadarViewModel> logger)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public bool IsRadarEnabled
    {
        get => _isRadarEnabled;
        set => SetProperty(ref _isRadarEnabled, value);
    }

    public string RadarPreferredPort
    {
        get => _radarPreferredPort;
        // A null port becomes an empty string, so readers never see null.
        set => SetProperty(ref _radarPreferredPort, value?.Trim() ?? string.Empty);
    }

    public string RadarDeviceModel
    {
        get => _radarDeviceModel;
        set => SetProperty(ref _radarDeviceModel, string.IsNullOrWhiteSpace(value) ? "HLK-LD2410B" : value.Trim());
    }

    public string RadarMinDistanceInput
    {
        get => _radarMinDistanceInput;
        set => SetProperty(ref _radarMinDistanceInput, value?.Trim() ?? string.Empty);
    }

    public string RadarMaxDistanceInput
    {
        get => _radarMaxDistanceInput;
        set => SetProperty(ref _radarMaxDistanceInput, value?.Trim() ?? string.Empty);
    }

    public double RadarMinDistanceMeters
    {
        get => _radarMinDistanceMeters;
        set => SetProperty(ref _radarMinDistanceMeters, value);
    }

    public double RadarMaxDistanceMeters
    {
        get => _radarMaxDistanceMeters;
        set => SetProperty(ref _radarMaxDistanceMeters, value);
    }

    public int RadarTargetCountThreshold
    {
        get => _radarTargetCountThreshold;
        // Only one or two targets are accepted: 0 is stored as 1 and 5 as 2.
        set => SetProperty(ref _radarTargetCountThreshold, Math.Clamp(value, 1, 2));
    }

    public string RadarStatusText
    {
        get => _radarStatusText;
        set => SetProperty(ref _radarStatusText, value);
    }

    /// <summary>
    /// The latest readings are public and stored as given, without the trimming or clamping the
    /// settings above get.
    /// </summary>
    public int LatestRadarDetectedTargetCount
    {
        get => _latestRadarDetectedTargetCount;
        set => SetProperty(ref _latestRadarDetectedTargetCount, value);
    }

    public double? LatestRadarDetectionDistanceMeters
    {
        get => _latestRadarDetectionDistanceMeters;
        set => SetProperty(ref _latestRadarDetectionDistanceMeters, value);
    }

    public string LatestRadarConnectedPort
    {
        get => _latestRadarConnectedPort;
        set => SetProperty(ref _latestRadarConnectedPort, value);
    }

    public double? LatestRadarConfidence
    {
        get => _latestRadarConfidence;
        set => SetProperty(ref _latestRadarConfidence, value);
    }

    public long? LatestRadarLastFrameAgeMs
    {
        get => _latestRadarLastFrameAgeMs;
        set => SetProperty(ref _latestRadarLastFrameAgeMs, value);
    }

    /// <summary>
    /// F1 rounds to one decimal using the current culture, so 3.14 m shows as 3.1m; the threshold
    /// is printed as stored.
    /// </summary>
    public string RadarThresholdSummaryText => $"距离范围: {RadarMinDistanceMeters:F1}m - {RadarMaxDistanceMeters:F1}m | 目标阈值: {RadarTargetCountThreshold}";
}

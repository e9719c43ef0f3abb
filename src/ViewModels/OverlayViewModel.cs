/*
 * Holds the overlay settings a view binds to: on/off and preview flags, a hold-duration preset
 * index, dimming and blur levels, and a status text. Setters clamp numeric input into fixed ranges
 * before SetProperty stores it and raises change notification. The read-only properties derive the
 * hold duration in seconds and its label from the preset index.
 */
using System;
using Microsoft.Extensions.Logging;

namespace PeekSentry.WPF.ViewModels;

public sealed class OverlayViewModel : ObservableObject
{
    private readonly ILogger<OverlayViewModel> _logger;
    private bool _isOverlayEnabled;
    private bool _isOverlayPreviewVisible;
    /// <summary>
    /// One past the last entry of the seconds table; it is both the setter's upper clamp and the
    /// index meaning infinite hold, which is why the labels table has nine entries and the seconds
    /// table eight.
    /// </summary>
    private const int OverlayInfiniteHoldPresetIndex = 8;
    private static readonly double[] OverlayHoldDurationPresetSeconds = { 1.0, 3.0, 5.0, 7.0, 8.0, 60.0, 10 * 60.0, 30 * 60.0 };
    private static readonly string[] OverlayHoldDurationPresetLabels = { "1 秒", "3 秒", "5 秒", "7 秒", "8 秒", "1 分钟", "10 分钟", "30 分钟", "无限时长" };
    private int _overlayHoldPresetIndex = 1;
    private double _overlayDimmingLevel = 0.6;
    private double _overlayBlurOpacity = 1.0;
    private string _overlayStatusText = "待机";

    public OverlayViewModel(ILogger<OverlayViewModel> logger)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public bool IsOverlayEnabled
    {
        get => _isOverlayEnabled;
        set => SetProperty(ref _isOverlayEnabled, value);
    }

    public bool IsOverlayPreviewVisible
    {
        get => _isOverlayPreviewVisible;
        set => SetProperty(ref _isOverlayPreviewVisible, value);
    }

    public int OverlayHoldPresetIndex
    {
        get => _overlayHoldPresetIndex;
        // Out-of-range input is pinned rather than rejected: setting 12 stores 8 (infinite hold),
        // setting -3 stores 0 (the first preset).
        set => SetProperty(ref _overlayHoldPresetIndex, Math.Clamp(value, 0, OverlayInfiniteHoldPresetIndex));
    }

    public double OverlayDimmingLevel
    {
        get => _overlayDimmingLevel;
        set => SetProperty(ref _overlayDimmingLevel, Math.Clamp(value, 0.2, 1.0));
    }

    public double OverlayBlurOpacity
    {
        get => _overlayBlurOpacity;
        set => SetProperty(ref _overlayBlurOpacity, Math.Clamp(value, 0.0, 1.0));
    }

    public string OverlayStatusText
    {
        get => _overlayStatusText;
        set => SetProperty(ref _overlayStatusText, value);
    }

    /// <summary>
    /// Infinite hold reports 0.0 seconds; otherwise the index picks from the seconds table, so
    /// index 2 yields 5.0.
    /// </summary>
    public double OverlayHoldDuration => IsOverlayInfiniteHold
        ? 0.0
        : OverlayHoldDurationPresetSeconds[Math.Clamp(_overlayHoldPresetIndex, 0, OverlayHoldDurationPresetSeconds.Length - 1)];

    public bool IsOverlayInfiniteHold => _overlayHoldPresetIndex >= OverlayInfiniteHoldPresetIndex;

    public int OverlayHoldPresetMaximumIndex => OverlayInfiniteHoldPresetIndex;

    public string OverlayHoldDurationDisplayText => IsOverlayInfiniteHold
        ? "无限时长"
        : OverlayHoldDurationPresetLabels[Math.Clamp(_overlayHoldPresetIndex, 0, OverlayHoldDurationPresetSeconds.Length - 1)];

    public string OverlayEscHintText => "按 ESC、点击右上角“退出遮罩”按钮，或在遮罩区域内右键可退出当前遮罩层。";
}

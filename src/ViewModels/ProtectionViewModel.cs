/*
 * Tracks whether protection is on, the progress and stage text of a switch between states, and a
 * running-time display. Turning IsProtectionActive on records the start time and starts a
 * one-second dispatcher timer that rewrites RuntimeText from the elapsed time. Turning it off
 * drops the start time, stops the timer and resets the text to zero.
 */
using System;
using System.Windows.Threading;
using Microsoft.Extensions.Logging;
using PeekSentry.WPF.Services.Contracts;

namespace PeekSentry.WPF.ViewModels;

public sealed class ProtectionViewModel : ObservableObject
{
    private readonly IGuardPlatformServices _platformServices;
    private readonly ILogger<ProtectionViewModel> _logger;
    private bool _isProtectionActive;
    private bool _isProtectionTransitionInProgress;
    private double _protectionTransitionProgressValue;
    private string _protectionTransitionStageText = "等待切换";
    private DateTime? _protectionStartedAt;
    private DispatcherTimer? _runtimeTimer;
    private string _runtimeText = "00:00:00";

    public ProtectionViewModel(
        IGuardPlatformServices platformServices,
        ILogger<ProtectionViewModel> logger)
    {
        _platformServices = platformServices ?? throw new ArgumentNullException(nameof(platformServices));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public bool IsProtectionActive
    {
        get => _isProtectionActive;
        set
        {
            // SetProperty returns true only on an actual change, so assigning the current value
            // again neither restarts the clock nor resets the text.
            if (SetProperty(ref _isProtectionActive, value))
            {
                if (value)
                {
                    _protectionStartedAt = DateTime.Now;
                    StartRuntimeTimer();
                }
                else
                {
                    _protectionStartedAt = null;
                    StopRuntimeTimer();
                    RuntimeText = "00:00:00";
                }
            }
        }
    }

    public bool IsProtectionTransitionInProgress
    {
        get => _isProtectionTransitionInProgress;
        set => SetProperty(ref _isProtectionTransitionInProgress, value);
    }

    public double ProtectionTransitionProgressValue
    {
        get => _protectionTransitionProgressValue;
        // Progress is kept as a percentage: 150 is stored as 100, -5 as 0.
        set => SetProperty(ref _protectionTransitionProgressValue, Math.Clamp(value, 0, 100));
    }

    public string ProtectionTransitionStageText
    {
        get => _protectionTransitionStageText;
        set => SetProperty(ref _protectionTransitionStageText, value);
    }

    public string RuntimeText
    {
        get => _runtimeText;
        set => SetProperty(ref _runtimeText, value);
    }

    public string ProtectionToggleActionText => IsProtectionActive ? "停止防护" : "启动防护";

    public bool CanToggleProtectionAction => !IsProtectionTransitionInProgress;

    private void StartRuntimeTimer()
    {
        // Stopping first means a repeated start leaves one timer ticking, not two.
        StopRuntimeTimer();
        _runtimeTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        _runtimeTimer.Tick += (_, _) =>
        {
            if (_protectionStartedAt.HasValue)
            {
                var elapsed = DateTime.Now - _protectionStartedAt.Value;
                // The hh specifier is the hours component, so days are not shown: 25 hours elapsed
                // displays as 01:00:00. The first update comes one second after start.
                RuntimeText = elapsed.ToString(@"hh\:mm\:ss");
            }
        };
        _runtimeTimer.Start();
    }

    private void StopRuntimeTimer()
    {
        _runtimeTimer?.Stop();
        // Nulling the field means StartRuntimeTimer builds a fresh timer each time it runs.
        _runtimeTimer = null;
    }
}

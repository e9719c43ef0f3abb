/*
 * Runs a protection session from start to stop. Starting protection pushes the radar options,
 * starts the platform and launches a polling loop. Each cycle reads the enabled camera, microphone
 * and radar, turns each reading into a status tile and rebuilds the runtime summary. When any tile
 * newly takes the alert accent, the alert path counts the alert, notifies, captures evidence, and
 * may show the privacy overlay or switch virtual desktops. Settings are read fresh on every cycle,
 * so a change takes effect on the next poll. Every failure passes through RunAsync or
 * TransitionAsync to Fail, which writes the logger, the status bar and the timeline.
 */
using System.Globalization;
using System.Windows;
using Microsoft.Extensions.Logging;
using PeekSentry.WPF.Services;
using PeekSentry.WPF.Services.Contracts;

namespace PeekSentry.WPF.ViewModels;

/// <summary>
/// Which page set the window shows; the field below starts it at Onboarding.
/// </summary>
public enum AppWorkspace { Onboarding, SimpleMode, ProfessionalMode }

/// <summary>
/// The one state object behind the main window: it drives the platform for onboarding,
/// protection, monitoring, overlay and desktops, and keeps what the pages show. Every public
/// action catches its own failures (log + status text), because the windows call it from async
/// void handlers and AsyncRelayCommand rethrows.
/// </summary>
public sealed class AppStateViewModel : ObservableObject
{
    /// <summary>
    /// AlertAccent also serves as the alert flag: MonitorOnceAsync decides alerting by comparing
    /// each tile's AccentHex with it, so it must stay different from the other three colours.
    /// </summary>
    private const string OkAccent = "#22C55E", AlertAccent = "#EF4444", OffAccent = "#94A3B8", InfoAccent = "#3B82F6";
    /// <summary>
    /// Evaluated on every use, so texts follow whatever LanguageProvider.Instance returns at that
    /// moment; field initializers below run once and keep the language in force at construction.
    /// </summary>
    private static LanguageProvider L => LanguageProvider.Instance;

    private readonly IGuardPlatformServices _platform;
    private readonly ILogger<AppStateViewModel> _logger;
    private readonly AuthService _authService;
    private UserInfo? _currentUser;
    private AppWorkspace _currentWorkspace = AppWorkspace.Onboarding;
    private int _onboardingStepIndex;
    /// <summary>
    /// Holds placeholder "pending" values from the constructor until RefreshPlatformStatusAsync
    /// replaces it.
    /// </summary>
    private GuardPermissionSnapshot _permissionSnapshot;
    private StartupRegistrationSnapshot _startupRegistration;
    private GuardVirtualDesktopCapabilitySnapshot _virtualDesktopCapability;
    private string _statusText = L.Status_PreparingWorkbench;
    /// <summary>
    /// Camera and microphone start enabled; the low-resolution mode and the desktop switch on alert
    /// start off.
    /// </summary>
    private bool _isCameraEnabled = true, _isMicrophoneEnabled = true, _isLowResolutionHighFrameRateEnabled, _switchDesktopOnAlert;
    private string _cameraResolutionPreset = "Auto";
    /// <summary>
    /// Polling interval, face-count alert threshold and target desktop number; their setters keep
    /// each at 1 or more.
    /// </summary>
    private int _monitoringIntervalSeconds = 2, _faceThreshold = 2, _targetVirtualDesktopNumber = 2;
    /// <summary>
    /// Kept in 0..1 and passed to every audio refresh.
    /// </summary>
    private double _environmentSensitivity = 0.6;
    private GuardCameraPreviewSnapshot? _latestCameraSnapshot;
    private GuardAudioMonitoringSnapshot? _latestAudioSnapshot;
    private GuardRadarMonitoringSnapshot? _latestRadarSnapshot;
    private string _latestAlertText = L.Status_NotTriggered;
    /// <summary>
    /// Each source belongs to one monitoring run or one overlay showing and is cancelled when a
    /// newer one starts; StopMonitoring also sets the monitoring source to null.
    /// </summary>
    private CancellationTokenSource? _monitoringCts, _overlayCts;
    /// <summary>Previous cycle's alert state, so only the rising edge acts.</summary>
    private bool _wasAlerting;
    /// <summary>
    /// Shown in the runtime summary; StartMonitoring does not reset them, so they keep growing
    /// across protection sessions.
    /// </summary>
    private int _alertCount, _evidenceCount;
    /// <summary>Desktop the user was on before the app switched away; null when none.</summary>
    private int? _originalDesktopNumber;

    /// <summary>
    /// All six dependencies are required; a null one throws ArgumentNullException before any
    /// handler is attached.
    /// </summary>
    public AppStateViewModel(IGuardPlatformServices platformServices, ILogger<AppStateViewModel> logger,
        ProtectionViewModel protection, RadarViewModel radar, OverlayViewModel overlay, AuthService authService)
    {
        _platform = platformServices ?? throw new ArgumentNullException(nameof(platformServices));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        Protection = protection ?? throw new ArgumentNullException(nameof(protection));
        Radar = radar ?? throw new ArgumentNullException(nameof(radar));
        Overlay = overlay ?? throw new ArgumentNullException(nameof(overlay));
        _authService = authService ?? throw new ArgumentNullException(nameof(authService));
        // Three false flags plus pending texts, shown until the first platform refresh.
        _permissionSnapshot = new(false, false, false, L.Status_PendingCheck, L.Status_PendingCheck, L.Status_PendingCheck, L.Status_PendingCheck, L.Status_PermissionsPending);
        _startupRegistration = new(false, L.Status_PendingCheck, string.Empty);
        _virtualDesktopCapability = new(false, 0, null, L.Status_VirtualDesktopPending);
        // Chooses start or stop when the command runs, based on IsProtectionActive at that moment.
        ToggleProtectionCommand = new(_ => ToggleProtectionAsync());
        // Wrapped in RunAsync so a failed manual overlay becomes a status message and a log entry
        // instead of an exception from the command.
        ShowOverlayCommand = new(_ => RunAsync(L.Overlay_Manual, async () =>
        {
            await ShowOverlayAsync(L.Overlay_ManualHint, L.Overlay_ManualStatus);
            AddLog(L.Overlay_Manual, L.Overlay_ManualLog, "Overlay");
        }));

        // The sub-models' computed texts raise nothing themselves; re-raise them here.
        Protection.PropertyChanged += (_, e) =>
        {
            // Any of these three changes re-raises all three wrappers, because the toggle text,
            // the progress and the enabled state each mirror the protection model.
            if (e.PropertyName is nameof(ProtectionViewModel.IsProtectionActive) or nameof(ProtectionViewModel.IsProtectionTransitionInProgress)
                or nameof(ProtectionViewModel.ProtectionTransitionProgressValue))
                Raise(nameof(ProtectionTransitionProgressValue), nameof(ProtectionToggleActionText), nameof(CanToggleProtectionAction));
        };
        Radar.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName is nameof(RadarViewModel.RadarMinDistanceMeters) or nameof(RadarViewModel.RadarMaxDistanceMeters)
                or nameof(RadarViewModel.RadarTargetCountThreshold))
                OnPropertyChanged(nameof(RadarThresholdSummaryText));
        };
        Overlay.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(OverlayViewModel.OverlayHoldPresetIndex))
                OnPropertyChanged(nameof(OverlayHoldDurationDisplayText));
        };
        // The step title is read from the resources when asked; a language switch must re-ask.
        LanguageManager.Instance.LanguageChanged += (_, _) => OnPropertyChanged(nameof(OnboardingStepTitle));
    }

    public ProtectionViewModel Protection { get; }
    public RadarViewModel Radar { get; }
    public OverlayViewModel Overlay { get; }

    public UserInfo? CurrentUser { get => _currentUser; set => SetProperty(ref _currentUser, value); }

    public AppWorkspace CurrentWorkspace { get => _currentWorkspace; private set => SetProperty(ref _currentWorkspace, value); }

    public int OnboardingStepIndex
    {
        get => _onboardingStepIndex;
        set
        {
            // Clamped to 0..3 for four steps; MoveToNextOnboardingStep at 3 gives 4, which clamps
            // back to 3, SetProperty reports no change, and nothing is raised.
            if (SetProperty(ref _onboardingStepIndex, Math.Clamp(value, 0, 3)))
                Raise(nameof(OnboardingStepTitle), nameof(OnboardingStepText));
        }
    }

    /// <summary>
    /// Indexes 0 to 2 map to steps one to three; any other value, which after the clamp can only be
    /// 3, gives step four.
    /// </summary>
    public string OnboardingStepTitle => _onboardingStepIndex switch
    {
        0 => L.OnboardingStep1,
        1 => L.OnboardingStep2,
        2 => L.OnboardingStep3,
        _ => L.OnboardingStep4,
    };

    /// <summary>
    /// Index 0 shows "1 / 4", index 3 shows "4 / 4".
    /// </summary>
    public string OnboardingStepText => $"{_onboardingStepIndex + 1} / 4";

    public GuardPermissionSnapshot PermissionSnapshot { get => _permissionSnapshot; private set => SetProperty(ref _permissionSnapshot, value); }
    public StartupRegistrationSnapshot StartupRegistration { get => _startupRegistration; private set => SetProperty(ref _startupRegistration, value); }
    public GuardVirtualDesktopCapabilitySnapshot VirtualDesktopCapability { get => _virtualDesktopCapability; private set => SetProperty(ref _virtualDesktopCapability, value); }

    public string StatusText { get => _statusText; set => SetProperty(ref _statusText, value); }
    /// <summary>
    /// Filled only through AddLog, which inserts at the top.
    /// </summary>
    public BatchObservableCollection<EvidenceTimelineItem> RecentLogs { get; } = new();

    public AsyncRelayCommand<object> ToggleProtectionCommand { get; }
    public AsyncRelayCommand<object> ShowOverlayCommand { get; }

    public double ProtectionTransitionProgressValue => Protection.ProtectionTransitionProgressValue;
    public string ProtectionToggleActionText => Protection.ProtectionToggleActionText;
    public bool CanToggleProtectionAction => Protection.CanToggleProtectionAction;
    public string RadarThresholdSummaryText => Radar.RadarThresholdSummaryText;
    public string OverlayHoldDurationDisplayText => Overlay.OverlayHoldDurationDisplayText;

    public bool IsCameraEnabled { get => _isCameraEnabled; set => SetProperty(ref _isCameraEnabled, value); }
    public bool IsMicrophoneEnabled { get => _isMicrophoneEnabled; set => SetProperty(ref _isMicrophoneEnabled, value); }
    /// <summary>
    /// A null, empty or whitespace value falls back to "Auto".
    /// </summary>
    public string CameraResolutionPreset { get => _cameraResolutionPreset; set => SetProperty(ref _cameraResolutionPreset, string.IsNullOrWhiteSpace(value) ? "Auto" : value); }
    /// <summary>
    /// The setter accepts any non-blank text, not only these four entries.
    /// </summary>
    public IReadOnlyList<string> CameraResolutionPresets { get; } = new[] { "Auto", "640x480", "1280x720", "1920x1080" };
    public bool IsLowResolutionHighFrameRateEnabled { get => _isLowResolutionHighFrameRateEnabled; set => SetProperty(ref _isLowResolutionHighFrameRateEnabled, value); }
    /// <summary>
    /// Read when each loop delay starts, so a new value applies from the next wait onward.
    /// </summary>
    public int MonitoringIntervalSeconds { get => _monitoringIntervalSeconds; set => SetProperty(ref _monitoringIntervalSeconds, Math.Max(1, value)); }
    public int FaceThreshold { get => _faceThreshold; set => SetProperty(ref _faceThreshold, Math.Max(1, value)); }
    /// <summary>
    /// For example 1.4 is stored as 1 and -0.2 as 0.
    /// </summary>
    public double EnvironmentSensitivity { get => _environmentSensitivity; set => SetProperty(ref _environmentSensitivity, Math.Clamp(value, 0, 1)); }
    public bool SwitchDesktopOnAlert { get => _switchDesktopOnAlert; set => SetProperty(ref _switchDesktopOnAlert, value); }
    public int TargetVirtualDesktopNumber { get => _targetVirtualDesktopNumber; set => SetProperty(ref _targetVirtualDesktopNumber, Math.Max(1, value)); }

    public GuardCameraPreviewSnapshot? LatestCameraSnapshot { get => _latestCameraSnapshot; private set => SetProperty(ref _latestCameraSnapshot, value); }
    public GuardAudioMonitoringSnapshot? LatestAudioSnapshot { get => _latestAudioSnapshot; private set => SetProperty(ref _latestAudioSnapshot, value); }
    public GuardRadarMonitoringSnapshot? LatestRadarSnapshot { get => _latestRadarSnapshot; private set => SetProperty(ref _latestRadarSnapshot, value); }
    public string LatestAlertText { get => _latestAlertText; private set => SetProperty(ref _latestAlertText, value); }

    public BatchObservableCollection<DashboardStatusItem> DeviceStatusItems { get; } = new();
    public BatchObservableCollection<DashboardMetricItem> RuntimeSummaryItems { get; } = new();
    public BatchObservableCollection<EvidenceArtifactEntry> EvidenceArtifacts { get; } = new();

    /// <summary>
    /// Unsubscribes before subscribing, so a second call after logout and login does not handle
    /// each dismissal twice.
    /// </summary>
    public Task InitializeAsync() => RunAsync(L["Error_PlatformInit"], async () =>
    {
        _platform.PrivacyOverlayDismissed -= OnPrivacyOverlayDismissed;
        _platform.PrivacyOverlayDismissed += OnPrivacyOverlayDismissed;
        // The platform is initialised before the tray is shown and before any status is read from
        // it.
        await _platform.InitializeAsync();
        await _platform.ShowTrayAsync();
        await RefreshPlatformStatusAsync();
        Report(L.Log_PlatformInitComplete, L.Status_WorkbenchInitialized, "System");
    });

    public void SwitchWorkspace(AppWorkspace workspace) => CurrentWorkspace = workspace;

    public void MoveToPreviousOnboardingStep() => OnboardingStepIndex--;

    public void MoveToNextOnboardingStep() => OnboardingStepIndex++;

    public Task RefreshPlatformStatusAsync(bool showNotifications = false) => RunAsync(L.RefreshPermissions, async () =>
    {
        // The three reads run in order; if one throws, the later snapshots keep their old values
        // and RunAsync reports the failure.
        PermissionSnapshot = await _platform.RefreshPermissionsAsync();
        StartupRegistration = await _platform.GetStartupRegistrationAsync();
        VirtualDesktopCapability = await _platform.GetVirtualDesktopCapabilityAsync();
        // Silent by default; a notification and status line appear only when a caller asks for
        // them.
        if (!showNotifications)
            return;
        await _platform.ShowNotificationAsync(L.Status_PermissionsSynced, PermissionSnapshot.SummaryText);
        Report(L.Status_PermissionsSynced, PermissionSnapshot.SummaryText, "System");
    });

    public Task ToggleLaunchAtLoginAsync()
    {
        // The label ends in a colon; as a log title it stands alone.
        var title = L.ToggleStartup.TrimEnd(':', '：');
        return RunAsync(title, async () =>
        {
            // Flips the current state and stores the platform's reply, so the next call flips
            // relative to what the platform reported.
            StartupRegistration = await _platform.UpdateStartupRegistrationAsync(!StartupRegistration.IsEnabled);
            Report(title, StartupRegistration.StatusText, "System");
        });
    }

    public Task OpenCameraSettingsAsync() => OpenSettingsAsync(GuardSettingsPage.Camera, null);
    public Task OpenMicrophoneSettingsAsync() => OpenSettingsAsync(GuardSettingsPage.Microphone, null);
    public Task OpenNotificationSettingsAsync() => OpenSettingsAsync(GuardSettingsPage.Notifications, null);

    public Task ShowPermissionGuideAsync(GuardSettingsPage page) =>
        OpenSettingsAsync(page, page == GuardSettingsPage.Camera ? L.CameraPermissionWarning : L.MicrophonePermissionWarning);

    /// <summary>
    /// Stops protection first, so no monitoring runs for a signed-out user.
    /// </summary>
    public Task LogoutAsync() => RunAsync(L.Logout, async () =>
    {
        if (Protection.IsProtectionActive)
            await StopProtectionAsync();
        // Without a signed-in user the service call is skipped, but CurrentUser is still cleared
        // and the logout is logged; if the service call throws, RunAsync catches it and
        // CurrentUser stays set.
        if (CurrentUser is { } user)
            await _authService.LogoutAsync(user);
        CurrentUser = null;
        AddLog(L.Logout, string.Empty, "System");
    });

    /// <summary>
    /// Both inputs must parse and keep min below max; otherwise the last good values return to
    /// the boxes, so the boxes always show what is in force.
    /// </summary>
    public void CommitRadarDistanceInputs(bool applyToPlatform)
    {
        // Parsed with the invariant culture, so "0.5" and "3" are accepted, while "1,5" fails to
        // parse; "3" and "0.5" parse but fail min < max, and both boxes then revert to the stored
        // values, for example "0.30" and "2.00".
        if (TryParseMeters(Radar.RadarMinDistanceInput, out var min) && TryParseMeters(Radar.RadarMaxDistanceInput, out var max) && min < max)
        {
            Radar.RadarMinDistanceMeters = min;
            Radar.RadarMaxDistanceMeters = max;
        }

        Radar.RadarMinDistanceInput = Radar.RadarMinDistanceMeters.ToString("F2", CultureInfo.InvariantCulture);
        Radar.RadarMaxDistanceInput = Radar.RadarMaxDistanceMeters.ToString("F2", CultureInfo.InvariantCulture);
        if (applyToPlatform)
            _ = RunAsync(L.MillimeterWaveRadar, () => _platform.UpdateRadarOptionsAsync(BuildRadarOptions()));
    }

    public Task TestVirtualDesktopSwitchAsync() => RunAsync(L.Overlay_DesktopSwap, SwitchToTargetDesktopAsync);

    public Task ReturnToOriginalVirtualDesktopAsync() => RunAsync(L.Overlay_DesktopSwap, async () =>
    {
        // Null when no switch has recorded a desktop or the earlier return already succeeded.
        if (_originalDesktopNumber is not int number)
        {
            Report(L.Overlay_DesktopSwap, L["Desktop_NoOriginal"], "Desktop");
            return;
        }

        var result = await _platform.SwitchToVirtualDesktopAsync(number);
        // Kept after a failed switch so the user can try returning again.
        if (result.Success)
            _originalDesktopNumber = null;
        Report(L.Overlay_DesktopSwap, result.StatusText, "Desktop");
    });

    private Task OpenSettingsAsync(GuardSettingsPage page, string? notice)
    {
        // Any page other than Camera or Microphone uses the notification-settings title.
        var title = page switch
        {
            GuardSettingsPage.Camera => L.OnboardingOpenCameraSettings,
            GuardSettingsPage.Microphone => L.OnboardingOpenMicrophoneSettings,
            _ => L.OnboardingOpenNotificationSettings,
        };
        return RunAsync(title, async () =>
        {
            // The notice is shown before the settings page opens; a null notice skips it and logs
            // an empty detail.
            if (notice != null)
                await _platform.ShowNotificationAsync(L.PermissionsAndSystemSettings, notice);
            await _platform.OpenSettingsAsync(page);
            AddLog(title, notice ?? string.Empty, "System");
        });
    }

    private Task ToggleProtectionAsync() => Protection.IsProtectionActive ? StopProtectionAsync() : StartProtectionAsync();

    /// <summary>
    /// Progress moves 10, 40, 70, 100; a failure at any stage is titled with the device-check
    /// failure text.
    /// </summary>
    private Task StartProtectionAsync() => TransitionAsync(L.DeviceCheck_Failed, async () =>
    {
        SetStage(10, L.DeviceCheck_InProgress);
        // Needs at least one source; the exception is thrown inside TransitionAsync, so it ends up
        // as stage text rather than escaping.
        if (!IsCameraEnabled && !IsMicrophoneEnabled && !Radar.IsRadarEnabled)
            throw new InvalidOperationException(L.DeviceCheck_NoModuleEnabled);
        SetStage(40, L.MillimeterWaveRadar);
        await _platform.UpdateRadarOptionsAsync(BuildRadarOptions());
        SetStage(70, L.StartProtection);
        await _platform.StartProtectionAsync(new GuardCameraPreviewRequest(CameraResolutionPreset, IsLowResolutionHighFrameRateEnabled),
            new GuardProtectionStartOptions(IsCameraEnabled, IsMicrophoneEnabled, Radar.IsRadarEnabled));
        // Marked active only after the platform start returns, and monitoring begins only after
        // that.
        Protection.IsProtectionActive = true;
        StartMonitoring();
        SetStage(100, L.ProtectionRunning);
        AddLog(L.StartProtection, L.DeviceCheck_Passed, "Protection");
    });

    private Task StopProtectionAsync() => TransitionAsync(L.StopProtection, async () =>
    {
        // Read before stopping so the log keeps the runtime of the session that is ending.
        var runtime = Protection.RuntimeText;
        SetStage(50, L.StopProtection);
        // The loop is cancelled before the platform stops, so it does not keep polling sources
        // that are being shut down.
        StopMonitoring();
        await _platform.StopProtectionAsync();
        Protection.IsProtectionActive = false;
        SetStage(0, L.ProtectionWaiting);
        AddLog(L.StopProtection, runtime, "Protection");
    });

    /// <summary>
    /// Shared by start and stop: a failure leaves protection off with the progress at 0 and the
    /// failure in the stage text.
    /// </summary>
    private async Task TransitionAsync(string failureTitle, Func<Task> body)
    {
        // Set for the whole body and cleared in finally, even when the body throws.
        Protection.IsProtectionTransitionInProgress = true;
        try
        {
            await body();
        }
        catch (Exception ex)
        {
            // Also runs when stopping fails, so a failed stop still leaves protection marked off
            // and the loop cancelled.
            StopMonitoring();
            Protection.IsProtectionActive = false;
            SetStage(0, $"{failureTitle}: {ex.Message}");
            Fail(failureTitle, ex);
        }
        finally
        {
            Protection.IsProtectionTransitionInProgress = false;
        }
    }

    private void SetStage(double progress, string text)
    {
        Protection.ProtectionTransitionProgressValue = progress;
        Protection.ProtectionTransitionStageText = text;
    }

    /// <summary>
    /// An empty preferred port becomes null.
    /// </summary>
    private GuardRadarMonitoringOptions BuildRadarOptions() => new(Radar.IsRadarEnabled, Radar.RadarDeviceModel,
        string.IsNullOrEmpty(Radar.RadarPreferredPort) ? null : Radar.RadarPreferredPort,
        TargetCountThreshold: Radar.RadarTargetCountThreshold,
        MinDistanceMeters: Radar.RadarMinDistanceMeters,
        MaxDistanceMeters: Radar.RadarMaxDistanceMeters);

    private static bool TryParseMeters(string text, out double value) =>
        double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    private void StartMonitoring()
    {
        // Cancels any earlier run so only one loop polls, and resets the edge so the first
        // alerting cycle of the new run counts as rising.
        StopMonitoring();
        _wasAlerting = false;
        _monitoringCts = new CancellationTokenSource();
        // Not awaited; MonitorAsync catches its own exceptions, so nothing is left unobserved.
        _ = MonitorAsync(_monitoringCts.Token);
    }

    private void StopMonitoring()
    {
        // The loop keeps its own copy of the token, so it still sees this cancellation after the
        // field is cleared.
        _monitoringCts?.Cancel();
        _monitoringCts = null;
    }

    /// <summary>
    /// Started from the UI thread, so every continuation and property change stays on it. A failed
    /// cycle is logged and the next one still runs.
    /// </summary>
    private async Task MonitorAsync(CancellationToken token)
    {
        try
        {
            while (true)
            {
                try
                {
                    await MonitorOnceAsync(token);
                }
                catch (Exception ex)
                {
                    // An exception thrown after cancellation ends the loop quietly instead of
                    // being logged as a failure.
                    if (token.IsCancellationRequested)
                        return;
                    Fail(L.RealTimeMonitoring, ex);
                }

                // On cancellation the delay throws OperationCanceledException, which the outer
                // catch takes as the end of the loop.
                await Task.Delay(TimeSpan.FromSeconds(MonitoringIntervalSeconds), token);
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    private async Task MonitorOnceAsync(CancellationToken token)
    {
        // A disabled source gives a null snapshot, which Tile later shows as an off tile.
        var camera = LatestCameraSnapshot = IsCameraEnabled
            ? await _platform.RefreshCameraPreviewAsync(new GuardCameraPreviewRequest(CameraResolutionPreset, IsLowResolutionHighFrameRateEnabled), cancellationToken: token)
            : null;
        var audio = LatestAudioSnapshot = IsMicrophoneEnabled ? await _platform.RefreshAudioMonitoringAsync(EnvironmentSensitivity, token) : null;
        var radar = LatestRadarSnapshot = Radar.IsRadarEnabled ? await _platform.RefreshRadarMonitoringAsync(token) : null;
        // Checked after all three reads so a cycle cancelled part-way does not overwrite the radar
        // model or the tiles.
        token.ThrowIfCancellationRequested();
        if (radar != null)
        {
            Radar.LatestRadarDetectedTargetCount = radar.InferredTargetCount;
            Radar.LatestRadarDetectionDistanceMeters = radar.DetectionDistanceMeters;
            Radar.LatestRadarConnectedPort = radar.ConnectedPort ?? string.Empty;
            Radar.LatestRadarConfidence = radar.Confidence;
            Radar.LatestRadarLastFrameAgeMs = radar.LastFrameAgeMs;
            Radar.RadarStatusText = radar.StatusText;
        }

        var tiles = new[]
        {
            Tile(L.Camera, camera?.StatusText, camera?.DetectedFaceCount >= FaceThreshold),
            Tile(L["Microphone"], audio?.StatusText, audio?.ThresholdExceeded == true),
            Tile(L.MillimeterWaveRadar, radar?.StatusText, radar?.ThresholdExceeded == true),
        };
        // All tiles are replaced every cycle.
        CollectionUpdateHelper.ClearAndAddRangeOnUiThread(DeviceStatusItems, tiles);

        // Only the rising edge acts: for cycles alert, alert, clear, alert, HandleAlertAsync runs
        // on the first and fourth.
        var alerting = tiles.Any(t => t.AccentHex == AlertAccent);
        var rising = alerting && !_wasAlerting;
        _wasAlerting = alerting;
        if (rising)
            await HandleAlertAsync(string.Join(" | ", tiles.Where(t => t.AccentHex == AlertAccent).Select(t => $"{t.Title}: {t.Value}")), token);

        // Built after alert handling, so the counts already include an alert raised in this cycle.
        CollectionUpdateHelper.ClearAndAddRangeOnUiThread(RuntimeSummaryItems, new DashboardMetricItem[]
        {
            new(L.SimpleModeDuration.TrimEnd(':', '：'), Protection.RuntimeText, string.Empty, OkAccent),
            new(L["Metric_Alerts"], _alertCount.ToString(CultureInfo.InvariantCulture), LatestAlertText, AlertAccent),
            new(L["EvidenceArtifacts"], _evidenceCount.ToString(CultureInfo.InvariantCulture), string.Empty, InfoAccent),
            new(L["Metric_LastCheck"], DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture), string.Empty, InfoAccent),
        });
    }

    private static DashboardStatusItem Tile(string title, string? status, bool alert) =>
        new(title, status ?? L.Status_NotStarted, alert ? AlertAccent : status == null ? OffAccent : OkAccent);

    private async Task HandleAlertAsync(string detail, CancellationToken token)
    {
        var title = L["Alert_Detected"];
        // Counted before any await, so the alert is still counted if a later step throws.
        _alertCount++;
        LatestAlertText = $"{DateTime.Now:HH:mm:ss} {detail}";
        AddLog(title, detail, "Alert");
        await _platform.ShowNotificationAsync(title, detail, token);

        // If capture throws, the overlay and desktop switch for this alert are skipped and
        // MonitorAsync logs the error; _wasAlerting is already true, so no retry happens until the
        // alert clears.
        var evidence = await _platform.CaptureAlertEvidenceAsync(token);
        AddLog(L["EvidenceArtifacts"], evidence.StatusText, "Evidence");
        if (evidence.Success)
        {
            var now = DateTime.Now;
            // Up to two paths; empty ones are dropped, so zero to two entries are added and
            // counted.
            var entries = new[] { evidence.FilePath, evidence.SecondaryFilePath }
                .Where(path => !string.IsNullOrEmpty(path))
                .Select(path => new EvidenceArtifactEntry(Path.GetFileName(path), path, L["EvidenceArtifacts"], evidence.StatusText,
                    AlertAccent, now.ToString("HH:mm:ss", CultureInfo.InvariantCulture), null, now))
                .ToList();
            _evidenceCount += entries.Count;
            // Inserted from index 0 in order, so the primary file sits above the secondary and
            // both sit above older entries.
            CollectionUpdateHelper.UpdateOnUiThread(EvidenceArtifacts, c =>
            {
                for (var i = 0; i < entries.Count; i++)
                    c.Insert(i, entries[i]);
            });
        }

        // The overlay is shown before any desktop switch.
        if (Overlay.IsOverlayEnabled)
            await ShowOverlayAsync(L.Overlay_EscHint, title);
        if (SwitchDesktopOnAlert)
            await SwitchToTargetDesktopAsync();
    }

    /// <summary>
    /// Remembers the desktop to return to only when it differs from the target, so a second
    /// switch does not overwrite the original.
    /// </summary>
    private async Task SwitchToTargetDesktopAsync()
    {
        // Refreshed to learn which desktop is current right now.
        VirtualDesktopCapability = await _platform.GetVirtualDesktopCapabilityAsync();
        // For example on desktop 1 with target 2, 1 is remembered; a second switch while already
        // on 2 keeps 1.
        if (VirtualDesktopCapability.CurrentDesktopNumber is int current && current != TargetVirtualDesktopNumber)
            _originalDesktopNumber = current;
        var result = await _platform.SwitchToVirtualDesktopAsync(TargetVirtualDesktopNumber);
        Report(L.Overlay_DesktopSwap, result.StatusText, "Desktop");
    }

    /// <summary>
    /// Each showing gets its own timer token; a newer showing or a dismissal cancels the older
    /// timer so it cannot hide the newer overlay. The timer is not awaited, so neither the command
    /// nor the monitoring loop waits for the hold.
    /// </summary>
    private async Task ShowOverlayAsync(string hint, string status)
    {
        _overlayCts?.Cancel();
        // Captured in a local so the timer holds this showing's token, not whatever the field
        // holds later.
        var cts = _overlayCts = new CancellationTokenSource();
        await _platform.ShowPrivacyOverlayAsync(new GuardOverlayDisplayRequest(Overlay.OverlayDimmingLevel, Overlay.OverlayBlurOpacity, hint));
        Overlay.IsOverlayPreviewVisible = true;
        Overlay.OverlayStatusText = status;
        // With infinite hold no timer starts; the overlay stays until it is dismissed.
        if (!Overlay.IsOverlayInfiniteHold)
            _ = RunAsync(L.Overlay_Manual, () => HideOverlayLaterAsync(Overlay.OverlayHoldDuration, cts.Token));
    }

    private async Task HideOverlayLaterAsync(double seconds, CancellationToken token)
    {
        try
        {
            // A cancelled wait returns without hiding, leaving the overlay to whatever cancelled
            // it.
            await Task.Delay(TimeSpan.FromSeconds(seconds), token);
        }
        catch (OperationCanceledException)
        {
            return;
        }

        // Hides the window first, then resets the preview state and status text.
        await _platform.HidePrivacyOverlayAsync();
        EndOverlay();
    }

    /// <summary>
    /// The overlay window may raise this on its own thread; the state changes on the UI thread.
    /// </summary>
    private void OnPrivacyOverlayDismissed(object? sender, EventArgs e) =>
        Application.Current?.Dispatcher.InvokeAsync(() =>
        {
            // Stops a pending hold timer so it does not hide the overlay again after the user has
            // closed it.
            _overlayCts?.Cancel();
            EndOverlay();
        });

    private void EndOverlay()
    {
        Overlay.IsOverlayPreviewVisible = false;
        Overlay.OverlayStatusText = L.Status_WaitingTrigger;
    }

    /// <summary>
    /// Catches every exception, cancellation included, and hands it to Fail, so the returned task
    /// always completes successfully.
    /// </summary>
    private async Task RunAsync(string title, Func<Task> action)
    {
        try
        {
            await action();
        }
        catch (Exception ex)
        {
            Fail(title, ex);
        }
    }

    private void Fail(string title, Exception ex)
    {
        // The title goes in as a structured-logging argument alongside the full exception.
        _logger.LogError(ex, "{Title} failed", title);
        // The status bar shows the title and message, for example "Start protection: device busy".
        StatusText = $"{title}: {ex.Message}";
        AddLog(title, ex.Message, "Error");
    }

    /// <summary>Shows a result in the status bar and keeps it in the log.</summary>
    private void Report(string title, string detail, string category)
    {
        StatusText = detail;
        AddLog(title, detail, category);
    }

    /// <summary>Newest first, so the log reads from the latest action down.</summary>
    private void AddLog(string title, string detail, string category) =>
        CollectionUpdateHelper.InsertOnUiThread(RecentLogs, 0,
            new EvidenceTimelineItem(DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture), title, detail, category));

    /// <summary>
    /// Raises one change notification per name, in the order given.
    /// </summary>
    private void Raise(params string[] names)
    {
        foreach (var name in names)
            OnPropertyChanged(name);
    }
}

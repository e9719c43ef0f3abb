namespace PeekSentry.WPF.Services.Contracts;

/// <summary>
/// Settings pages the app can open for the user when a permission or notification is missing.
/// </summary>
public enum GuardSettingsPage
{
    Camera,
    Microphone,
    Notifications
}

/// <summary>
/// Everything the view models need from the machine: devices, detection engine, tray, overlay,
/// startup registration and virtual desktops. One implementation per platform, chosen at startup.
/// </summary>
public interface IGuardPlatformServices
{
    /// <summary>
    /// Raised when the user closes the privacy overlay, so the app can end its hold early.
    /// </summary>
    event EventHandler? PrivacyOverlayDismissed;

    Task InitializeAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Synchronous, because it runs while the process exits and nothing may be awaited then.
    /// </summary>
    void ForceShutdown(string reason);

    Task StartProtectionAsync(GuardCameraPreviewRequest? previewRequest = null, GuardProtectionStartOptions? startOptions = null, CancellationToken cancellationToken = default);

    Task StopProtectionAsync(CancellationToken cancellationToken = default);

    Task<GuardPermissionSnapshot> RefreshPermissionsAsync(CancellationToken cancellationToken = default);

    Task<GuardCameraPreviewSnapshot> RefreshCameraPreviewAsync(GuardCameraPreviewRequest? previewRequest = null, bool persistPreviewArtifact = false, CancellationToken cancellationToken = default);

    Task<GuardAudioMonitoringSnapshot> RefreshAudioMonitoringAsync(double sensitivityThreshold, CancellationToken cancellationToken = default);

    Task UpdateRadarOptionsAsync(GuardRadarMonitoringOptions options, CancellationToken cancellationToken = default);

    Task<GuardRadarMonitoringSnapshot> RefreshRadarMonitoringAsync(CancellationToken cancellationToken = default);

    Task<GuardEvidenceCaptureResult> CaptureAlertEvidenceAsync(CancellationToken cancellationToken = default);

    Task ShowPrivacyOverlayAsync(GuardOverlayDisplayRequest? request = null, CancellationToken cancellationToken = default);

    Task HidePrivacyOverlayAsync(CancellationToken cancellationToken = default);

    Task ShowTrayAsync(CancellationToken cancellationToken = default);

    Task<StartupRegistrationSnapshot> GetStartupRegistrationAsync(CancellationToken cancellationToken = default);

    Task<StartupRegistrationSnapshot> UpdateStartupRegistrationAsync(bool enabled, CancellationToken cancellationToken = default);

    Task<GuardVirtualDesktopCapabilitySnapshot> GetVirtualDesktopCapabilityAsync(CancellationToken cancellationToken = default);

    Task<GuardVirtualDesktopSwitchResult> SwitchToVirtualDesktopAsync(int desktopNumber, CancellationToken cancellationToken = default);

    Task OpenSettingsAsync(GuardSettingsPage page, CancellationToken cancellationToken = default);

    Task<bool> ShowNotificationAsync(string title, string message, CancellationToken cancellationToken = default);
}

/*
 * Implements IGuardPlatformServices with fixed results and no side effects, so the app can run
 * without a real platform layer. Commands return already-completed tasks, and queries return
 * constant snapshots filled with placeholder status text. The overlay-dismissed event can never
 * fire because its accessors discard handlers. No state is kept between calls, so call order does
 * not matter.
 */
using PeekSentry.WPF.Services.Contracts;

namespace PeekSentry.WPF.Services;

public sealed class StubGuardPlatformServices : IGuardPlatformServices
{
    /// <summary>
    /// Empty add and remove accessors mean subscribing stores nothing; with no backing delegate,
    /// the event cannot be raised.
    /// </summary>
    public event EventHandler? PrivacyOverlayDismissed
    {
        add { }
        remove { }
    }

    public Task InitializeAsync(CancellationToken cancellationToken = default)
    {
        return Task.CompletedTask;
    }

    public void ForceShutdown(string reason)
    {
    }

    /// <summary>
    /// Neither request argument is read and cancellationToken is ignored, as in every method here,
    /// so the task comes back completed even for an already cancelled token.
    /// </summary>
    public Task StartProtectionAsync(GuardCameraPreviewRequest? previewRequest = null, GuardProtectionStartOptions? startOptions = null, CancellationToken cancellationToken = default)
    {
        return Task.CompletedTask;
    }

    public Task StopProtectionAsync(CancellationToken cancellationToken = default)
    {
        return Task.CompletedTask;
    }

    public Task<GuardPermissionSnapshot> RefreshPermissionsAsync(CancellationToken cancellationToken = default)
    {
        // The first two flags are false and the third true, with placeholder strings after them;
        // what each position means is set by GuardPermissionSnapshot's constructor order.
        return Task.FromResult(new GuardPermissionSnapshot(false, false, true, "待检测", "待检测", "待检测", "桌面模式无需单独授权", "当前为 Stub 平台服务"));
    }

    public Task<GuardCameraPreviewSnapshot> RefreshCameraPreviewAsync(GuardCameraPreviewRequest? previewRequest = null, bool persistPreviewArtifact = false, CancellationToken cancellationToken = default)
    {
        return Task.FromResult(new GuardCameraPreviewSnapshot(false, false, "Stub 平台未实现摄像头预览", "Stub 平台未实现检测器", string.Empty, null, null, "Stub", "Stub 平台", 0, 0, 0));
    }

    public Task<GuardAudioMonitoringSnapshot> RefreshAudioMonitoringAsync(double sensitivityThreshold, CancellationToken cancellationToken = default)
    {
        // sensitivityThreshold is ignored; the level is reported as 0 whatever threshold is
        // passed.
        return Task.FromResult(new GuardAudioMonitoringSnapshot(false, 0d, false, "Stub 平台未实现音频监测"));
    }

    public Task UpdateRadarOptionsAsync(GuardRadarMonitoringOptions options, CancellationToken cancellationToken = default)
    {
        return Task.CompletedTask;
    }

    public Task<GuardRadarMonitoringSnapshot> RefreshRadarMonitoringAsync(CancellationToken cancellationToken = default)
    {
        return Task.FromResult(new GuardRadarMonitoringSnapshot(false, false, 0, false, false, false, null, "Stub", null, null, null, "Stub 平台未实现毫米波雷达监测"));
    }

    public Task<GuardEvidenceCaptureResult> CaptureAlertEvidenceAsync(CancellationToken cancellationToken = default)
    {
        return Task.FromResult(new GuardEvidenceCaptureResult(false, "Stub 平台未实现证据抓取", string.Empty, string.Empty));
    }

    public Task ShowPrivacyOverlayAsync(GuardOverlayDisplayRequest? request = null, CancellationToken cancellationToken = default)
    {
        return Task.CompletedTask;
    }

    public Task HidePrivacyOverlayAsync(CancellationToken cancellationToken = default)
    {
        return Task.CompletedTask;
    }

    public Task ShowTrayAsync(CancellationToken cancellationToken = default)
    {
        return Task.CompletedTask;
    }

    public Task<StartupRegistrationSnapshot> GetStartupRegistrationAsync(CancellationToken cancellationToken = default)
    {
        return Task.FromResult(new StartupRegistrationSnapshot(false, "未启用", string.Empty));
    }

    public Task<StartupRegistrationSnapshot> UpdateStartupRegistrationAsync(bool enabled, CancellationToken cancellationToken = default)
    {
        // Echoes the requested flag without storing it, so a later GetStartupRegistrationAsync
        // still returns the disabled snapshot.
        return Task.FromResult(new StartupRegistrationSnapshot(enabled, enabled ? "已启用" : "未启用", string.Empty));
    }

    public Task<GuardVirtualDesktopCapabilitySnapshot> GetVirtualDesktopCapabilityAsync(CancellationToken cancellationToken = default)
    {
        return Task.FromResult(new GuardVirtualDesktopCapabilitySnapshot(false, 0, null, "Stub 平台未实现虚拟桌面切换"));
    }

    /// <summary>
    /// desktopNumber is neither checked nor used; every call returns the same unsuccessful result.
    /// </summary>
    public Task<GuardVirtualDesktopSwitchResult> SwitchToVirtualDesktopAsync(int desktopNumber, CancellationToken cancellationToken = default)
    {
        return Task.FromResult(new GuardVirtualDesktopSwitchResult(false, false, 0, null, "Stub 平台未实现虚拟桌面切换"));
    }

    public Task OpenSettingsAsync(GuardSettingsPage page, CancellationToken cancellationToken = default)
    {
        return Task.CompletedTask;
    }

    public Task<bool> ShowNotificationAsync(string title, string message, CancellationToken cancellationToken = default)
    {
        // Reports success without showing anything, so callers that branch on the result take
        // their notification-shown path.
        return Task.FromResult(true);
    }
}

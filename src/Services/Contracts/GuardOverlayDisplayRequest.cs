/*
 * Immutable overlay display settings where every parameter has a default, so callers override only
 * what they need.
 */
namespace PeekSentry.WPF.Services.Contracts;

public sealed record GuardOverlayDisplayRequest(
    double DimmingLevel = 0.82,
    double BlurOpacity = 0.58,
    string HintText = "按 ESC、点击右上角关闭按钮或右键遮罩区域可退出当前遮罩层",
    string CloseButtonText = "退出遮罩",
    bool AllowButtonDismiss = true,
    bool AllowPointerDismiss = true);

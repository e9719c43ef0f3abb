using System.Globalization;
using PeekSentry.WPF.Resources;

namespace PeekSentry.WPF.Services;

/// <summary>
/// One place that changes the UI language, so every lookup through Strings and every listener
/// (LanguageProvider) agree on the culture after a switch.
/// </summary>
public sealed class LanguageManager
{
    public static LanguageManager Instance { get; } = new();

    public event EventHandler? LanguageChanged;

    private LanguageManager()
    {
    }

    /// <summary>
    /// Sets the culture the resources are read in ("zh-CN" or "en") and tells listeners to re-read.
    /// </summary>
    public void SwitchLanguage(string cultureName)
    {
        Strings.Culture = new CultureInfo(cultureName);
        LanguageChanged?.Invoke(this, EventArgs.Empty);
    }
}

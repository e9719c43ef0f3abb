using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PeekSentry.WPF.Behaviors;

/// <summary>
/// Shows a hint in an empty, unfocused TextBox by writing it in as grey text. A private flag tells
/// the hint from real input, so GetInputText never returns the hint.
/// </summary>
public static class WatermarkTextBoxBehavior
{
    public static readonly DependencyProperty WatermarkProperty = DependencyProperty.RegisterAttached(
        "Watermark", typeof(string), typeof(WatermarkTextBoxBehavior), new PropertyMetadata(null, OnWatermarkChanged));

    private static readonly DependencyProperty IsShowingProperty = DependencyProperty.RegisterAttached(
        "IsShowing", typeof(bool), typeof(WatermarkTextBoxBehavior));

    public static string GetWatermark(TextBox textBox) => (string)textBox.GetValue(WatermarkProperty);

    public static void SetWatermark(TextBox textBox, string value) => textBox.SetValue(WatermarkProperty, value);

    public static string GetInputText(TextBox textBox) => IsShowing(textBox) ? string.Empty : textBox.Text;

    private static bool IsShowing(TextBox textBox) => (bool)textBox.GetValue(IsShowingProperty);

    /// <summary>
    /// Hooks focus once; a later change (e.g. a language switch) only rewrites the shown hint.
    /// </summary>
    private static void OnWatermarkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not TextBox textBox)
        {
            return;
        }

        if (e.OldValue == null)
        {
            textBox.GotFocus += (_, _) => Hide(textBox);
            textBox.LostFocus += (_, _) => Show(textBox);
        }

        Show(textBox);
    }

    private static void Show(TextBox textBox)
    {
        if (textBox.IsFocused || (textBox.Text.Length > 0 && !IsShowing(textBox)))
        {
            return;
        }

        textBox.SetValue(IsShowingProperty, true);
        textBox.Foreground = Brushes.Gray;
        textBox.Text = GetWatermark(textBox);
    }

    private static void Hide(TextBox textBox)
    {
        if (!IsShowing(textBox))
        {
            return;
        }

        textBox.SetValue(IsShowingProperty, false);
        textBox.ClearValue(Control.ForegroundProperty);
        textBox.Text = string.Empty;
    }
}

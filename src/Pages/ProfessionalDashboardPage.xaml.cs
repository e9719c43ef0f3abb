/*
 * Code-behind for the professional dashboard. SetViewModel binds an AppStateViewModel, subscribes
 * to its property changes and seeds the transition progress bar; after that, each change of
 * ProtectionTransitionProgressValue is animated onto the bar over 300 ms. Button handlers pass
 * virtual desktop tests and permission guides to the view model. The radar distance box checks
 * typed and pasted text against a pattern before it is inserted.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

using PeekSentry.WPF.Services.Contracts;
using PeekSentry.WPF.ViewModels;

namespace PeekSentry.WPF.Pages;

public partial class ProfessionalDashboardPage : UserControl
{
    /// <summary>
    /// Allows up to three integer digits and an optional dot with up to two decimals. Partial forms
    /// such as "12." or ".5" pass so typing is not blocked mid-number, while "1234" or "1.234" are
    /// rejected.
    /// </summary>
    private static readonly Regex RadarDistanceInputRegex = new("^\\d{0,3}(\\.\\d{0,2})?$", RegexOptions.Compiled);

    public AppStateViewModel? ViewModel { get; private set; }

    public ProfessionalDashboardPage()
    {
        InitializeComponent();
    }

    public void SetViewModel(AppStateViewModel viewModel)
    {
        // Unsubscribing from the previous view model first keeps one handler per model and stops
        // an old model from driving this bar.
        if (ViewModel != null)
        {
            ViewModel.PropertyChanged -= ViewModelOnPropertyChanged;
        }

        ViewModel = viewModel;
        DataContext = viewModel;

        // 订阅ViewModel的属性变化
        ViewModel.PropertyChanged += ViewModelOnPropertyChanged;

        // 初始化进度条
        ProtectionTransitionProgressBar.Value = viewModel.ProtectionTransitionProgressValue;
    }

    /// <summary>
    /// Other property names are ignored; Dispatcher.Invoke moves the animation onto the UI thread
    /// in case the change is raised from another thread.
    /// </summary>
    private void ViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (ViewModel == null) return;

        if (e.PropertyName == nameof(AppStateViewModel.ProtectionTransitionProgressValue))
        {
            Dispatcher.Invoke(() =>
            {
                // 添加流畅的动画效果（300ms）
                AnimateTransitionProgress(ViewModel.ProtectionTransitionProgressValue);
            });
        }
    }

    /// <summary>
    /// With no From value, the animation eases out from the bar's current value to the target; a
    /// new call replaces any animation still running on Value.
    /// </summary>
    private void AnimateTransitionProgress(double targetValue)
    {
        var animation = new DoubleAnimation
        {
            To = targetValue,
            Duration = TimeSpan.FromMilliseconds(300),
            EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut }
        };
        ProtectionTransitionProgressBar.BeginAnimation(RangeBase.ValueProperty, animation);
    }

    private async void TestVirtualDesktopSwitchButton_Click(object sender, RoutedEventArgs e)
    {
        if (ViewModel != null)
        {
            await ViewModel.TestVirtualDesktopSwitchAsync();
        }
    }

    private async void ReturnToOriginalVirtualDesktopButton_Click(object sender, RoutedEventArgs e)
    {
        if (ViewModel != null)
        {
            await ViewModel.ReturnToOriginalVirtualDesktopAsync();
        }
    }

    private async void CameraPermissionGuideButton_Click(object sender, RoutedEventArgs e)
    {
        if (ViewModel != null)
        {
            await ViewModel.ShowPermissionGuideAsync(GuardSettingsPage.Camera);
        }
    }

    private async void MicrophonePermissionGuideButton_Click(object sender, RoutedEventArgs e)
    {
        if (ViewModel != null)
        {
            await ViewModel.ShowPermissionGuideAsync(GuardSettingsPage.Microphone);
        }
    }

    private void RadarDistanceTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        if (sender is not TextBox textBox)
            return;

        // The box still holds the text from before this keystroke, so the candidate text is
        // rebuilt with the selection replaced; setting Handled drops the keystroke when the result
        // would be invalid.
        var proposedText = BuildProposedText(textBox, e.Text);
        e.Handled = !IsRadarDistanceTextValid(proposedText);
    }

    private void RadarDistanceTextBox_Pasting(object sender, DataObjectPastingEventArgs e)
    {
        if (sender is not TextBox textBox)
            return;

        // Clipboard content that is not text is rejected outright.
        if (!e.DataObject.GetDataPresent(DataFormats.Text))
        {
            e.CancelCommand();
            return;
        }

        var pastedText = e.DataObject.GetData(DataFormats.Text) as string ?? string.Empty;
        var proposedText = BuildProposedText(textBox, pastedText);
        if (!IsRadarDistanceTextValid(proposedText))
        {
            e.CancelCommand();
        }
    }

    private void RadarDistanceTextBox_LostFocus(object sender, RoutedEventArgs e)
    {
        // Commits the radar distance entries to the view model each time the box loses focus.
        ViewModel?.CommitRadarDistanceInputs(true);
    }

    /// <summary>
    /// Simulates the edit: e.g. text "12.5" with the "2" selected and input "7" gives "1.5" after
    /// Remove and "17.5" after Insert.
    /// </summary>
    private static string BuildProposedText(TextBox textBox, string input)
    {
        var currentText = textBox.Text ?? string.Empty;
        var selectionStart = textBox.SelectionStart;
        var selectionLength = textBox.SelectionLength;
        return currentText.Remove(selectionStart, selectionLength).Insert(selectionStart, input);
    }

    /// <summary>
    /// Empty text is allowed so the user can clear the box.
    /// </summary>
    private static bool IsRadarDistanceTextValid(string proposedText)
    {
        return string.IsNullOrEmpty(proposedText) || RadarDistanceInputRegex.IsMatch(proposedText);
    }
}

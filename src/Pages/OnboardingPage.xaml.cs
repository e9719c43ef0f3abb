/*
 * Code-behind for the onboarding view. Each button is forwarded to the AppStateViewModel given
 * through SetViewModel, which also becomes the data context for bindings. Until that call, every
 * handler does nothing. Entering the workspace switches the view model to simple mode and, when
 * the host window is a MainWindow, navigates it there too.
 */
using System.Windows;
using System.Windows.Controls;

using PeekSentry.WPF.ViewModels;

namespace PeekSentry.WPF.Pages;

public partial class OnboardingPage : UserControl
{
    /// <summary>
    /// Null until SetViewModel is called; each handler checks it before use.
    /// </summary>
    public AppStateViewModel? ViewModel { get; private set; }

    public OnboardingPage()
    {
        InitializeComponent();
    }

    public void SetViewModel(AppStateViewModel viewModel)
    {
        ViewModel = viewModel;
        DataContext = viewModel;
    }

    private void PreviousButton_Click(object sender, RoutedEventArgs e)
    {
        ViewModel?.MoveToPreviousOnboardingStep();
    }

    private void NextButton_Click(object sender, RoutedEventArgs e)
    {
        ViewModel?.MoveToNextOnboardingStep();
    }

    private void EnterWorkspaceButton_Click(object sender, RoutedEventArgs e)
    {
        // The view model is switched first and the host window navigates second; a host that is
        // not a MainWindow gets only the state change.
        ViewModel?.SwitchWorkspace(AppWorkspace.SimpleMode);
        if (Window.GetWindow(this) is MainWindow mainWindow)
        {
            mainWindow.NavigateToWorkspace(AppWorkspace.SimpleMode);
        }
    }

    private async void RefreshPermissionsButton_Click(object sender, RoutedEventArgs e)
    {
        if (ViewModel == null)
            return;

        await ViewModel.RefreshPlatformStatusAsync(showNotifications: true);
    }

    private async void ToggleLaunchAtLoginButton_Click(object sender, RoutedEventArgs e)
    {
        if (ViewModel == null)
            return;

        await ViewModel.ToggleLaunchAtLoginAsync();
    }

    private async void OpenCameraSettingsButton_Click(object sender, RoutedEventArgs e)
    {
        if (ViewModel != null)
        {
            await ViewModel.OpenCameraSettingsAsync();
        }
    }

    private async void OpenMicrophoneSettingsButton_Click(object sender, RoutedEventArgs e)
    {
        if (ViewModel != null)
        {
            await ViewModel.OpenMicrophoneSettingsAsync();
        }
    }

    private async void OpenNotificationSettingsButton_Click(object sender, RoutedEventArgs e)
    {
        if (ViewModel != null)
        {
            await ViewModel.OpenNotificationSettingsAsync();
        }
    }
}

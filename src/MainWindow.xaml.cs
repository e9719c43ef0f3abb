using System.Windows;
using System.Windows.Controls;
using PeekSentry.WPF.Pages;
using PeekSentry.WPF.Services;
using PeekSentry.WPF.ViewModels;

namespace PeekSentry.WPF;

/// <summary>
/// Hosts the three workspaces. The pages are made once per window so their state survives switching;
/// the simple workspace is the inline panel that starts as the host's content.
/// </summary>
public partial class MainWindow : Window
{
    private readonly AppStateViewModel _viewModel;
    private readonly OnboardingPage _onboardingPage = new();
    private readonly ProfessionalDashboardPage _dashboardPage = new();

    public MainWindow(AppStateViewModel viewModel)
    {
        InitializeComponent();
        _viewModel = viewModel;
        DataContext = viewModel;
        _onboardingPage.SetViewModel(viewModel);
        _dashboardPage.SetViewModel(viewModel);
        NavigateToWorkspace(viewModel.CurrentWorkspace);
        // Never throws; failures end up in the status text.
        _ = viewModel.InitializeAsync();
    }

    public void NavigateToWorkspace(AppWorkspace workspace) => WorkspaceHost.Content = workspace switch
    {
        AppWorkspace.Onboarding => _onboardingPage,
        AppWorkspace.ProfessionalMode => _dashboardPage,
        _ => SimpleWorkspace
    };

    /// <summary>
    /// Each workspace button carries its workspace in Tag; the model switches first, as the onboarding page does.
    /// </summary>
    private void WorkspaceButton_Click(object sender, RoutedEventArgs e)
    {
        var workspace = (AppWorkspace)((Button)sender).Tag;
        _viewModel.SwitchWorkspace(workspace);
        NavigateToWorkspace(workspace);
    }

    private void LanguageButton_Click(object sender, RoutedEventArgs e) =>
        LanguageManager.Instance.SwitchLanguage((string)((Button)sender).Tag);

    /// <summary>
    /// The login window shows before this one closes, so the app does not end with its last window.
    /// </summary>
    private async void LogoutButton_Click(object sender, RoutedEventArgs e)
    {
        // A second click while logging out would open a second login window.
        ((Button)sender).IsEnabled = false;
        await _viewModel.LogoutAsync();
        ((App)Application.Current).ShowLogin();
        Close();
    }
}

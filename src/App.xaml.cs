using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using PeekSentry.WPF.Pages;
using PeekSentry.WPF.Services;
using PeekSentry.WPF.Services.Contracts;
using PeekSentry.WPF.Services.DependencyInjection;
using PeekSentry.WPF.ViewModels;

namespace PeekSentry.WPF;

/// <summary>
/// The start: builds the services, then shows login, which hands the signed-in user to the main
/// window. The app ends when its last window closes, so login can close once the main window shows.
/// </summary>
public partial class App : Application
{
    private ServiceProvider? _serviceProvider;

    protected override async void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        // Resolved first so the data folder and its migration are ready before any service uses them.
        await RuntimePaths.InitializeAsync();
        _serviceProvider = new ServiceCollection()
            .AddPeekSentryServices(useStubPlatformServices: e.Args.Contains("--stub-platform"))
            .BuildServiceProvider();
        ShowLogin();
    }

    /// <summary>
    /// Runs at startup and again after a logout; the app state is a singleton, so the next user gets
    /// the same platform and settings.
    /// </summary>
    public void ShowLogin()
    {
        var services = _serviceProvider!;
        new LoginPage(services.GetRequiredService<AuthService>(), user =>
        {
            var appState = services.GetRequiredService<AppStateViewModel>();
            appState.CurrentUser = user;
            new MainWindow(appState).Show();
        }).Show();
    }

    protected override void OnExit(ExitEventArgs e)
    {
        _serviceProvider?.GetRequiredService<IGuardPlatformServices>().ForceShutdown("app exit");
        _serviceProvider?.Dispose();
        base.OnExit(e);
    }
}

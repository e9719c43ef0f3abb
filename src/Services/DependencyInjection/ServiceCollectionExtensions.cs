/*
 * Registers the app's services with the dependency injection container in one call. It loads
 * optional JSON settings, sets up console logging, picks the real or stub platform service, and
 * sets up a typed HTTP client for authentication whose address and timeout come from settings. It
 * then wires the view models as singletons built by factories. AppStateViewModel receives the same
 * ProtectionViewModel, RadarViewModel and OverlayViewModel instances that any other consumer
 * resolves.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PeekSentry.WPF.Services.Contracts;
using PeekSentry.WPF.ViewModels;

namespace PeekSentry.WPF.Services.DependencyInjection;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddPeekSentryServices(this IServiceCollection services, bool useStubPlatformServices = false)
    {
        // The settings file may be absent, in which case each lookup below falls back to its
        // default.
        var configuration = new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json", optional: true, reloadOnChange: true)
            .Build();

        services.AddSingleton<IConfiguration>(configuration);

        var logDirectory = Path.Combine(RuntimePaths.GetRuntimeDataPath(), "Logs");

        services.AddLogging(builder =>
        {
            builder.ClearProviders();
            builder.SetMinimumLevel(LogLevel.Information);
            builder.AddConsole();
        });

        // Both choices register under the same interface, so the view models below receive
        // whichever is chosen without any change.
        if (useStubPlatformServices)
        {
            services.AddSingleton<IGuardPlatformServices, StubGuardPlatformServices>();
        }
        else
        {
            services.AddSingleton<IGuardPlatformServices, WindowsGuardPlatformServices>();
        }

        // ── CloudBase API base URL ──
        var cloudBaseApiUrl = configuration.GetValue<string>("CloudBase:ApiBaseUrl") ?? "https://cloud-gateway.example";
        // A missing key yields 30 seconds, which becomes the client timeout below.
        var requestTimeout = configuration.GetValue<int>("CloudBase:RequestTimeoutSeconds", 30);

        // ── Auth backend client ──
        services.AddHttpClient<AuthService>(client =>
        {
            client.BaseAddress = new Uri(cloudBaseApiUrl);
            client.Timeout = TimeSpan.FromSeconds(requestTimeout);
        });

        services.AddSingleton<ProtectionViewModel>(sp => new ProtectionViewModel(
            sp.GetRequiredService<IGuardPlatformServices>(),
            sp.GetRequiredService<ILogger<ProtectionViewModel>>()));
        services.AddSingleton<RadarViewModel>(sp => new RadarViewModel(
            sp.GetRequiredService<ILogger<RadarViewModel>>()));
        services.AddSingleton<OverlayViewModel>(sp => new OverlayViewModel(
            sp.GetRequiredService<ILogger<OverlayViewModel>>()));
        // As a singleton, this view model keeps the one AuthService instance it receives for the
        // app's lifetime.
        services.AddSingleton<AppStateViewModel>(sp => new AppStateViewModel(
            sp.GetRequiredService<IGuardPlatformServices>(),
            sp.GetRequiredService<ILogger<AppStateViewModel>>(),
            sp.GetRequiredService<ProtectionViewModel>(),
            sp.GetRequiredService<RadarViewModel>(),
            sp.GetRequiredService<OverlayViewModel>(),
            sp.GetRequiredService<AuthService>()));

        return services;
    }
}

using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using PeekSentry.WPF.Services;
using Xunit;

namespace PeekSentry.WPF.Tests;

/// <summary>
/// Starts the sign-in stand-in once on a free loopback port and collects the codes it prints,
/// which take the place of the SMS a user would read.
/// </summary>
public sealed class AuthStubFixture : IDisposable
{
    private readonly ConcurrentDictionary<string, string> _codes = new();
    private readonly Process _stub;

    public AuthStubFixture()
    {
        var address = $"http://127.0.0.1:{FreePort()}/";
        var dll = Path.Combine(AppContext.BaseDirectory, "PeekSentry.AuthStub.dll");
        _stub = new Process { StartInfo = new("dotnet", $"\"{dll}\" --urls {address}") { RedirectStandardOutput = true } };
        var listening = new TaskCompletionSource();
        _stub.OutputDataReceived += (_, e) =>
        {
            if (e.Data?.Split(' ') is ["OTP", var phone, var code])
            {
                _codes[phone] = code;
            }
            else if (e.Data?.Contains("Now listening on") == true)
            {
                listening.TrySetResult();
            }
        };
        _stub.Start();
        _stub.BeginOutputReadLine();
        if (!listening.Task.Wait(TimeSpan.FromSeconds(30)))
        {
            Dispose();
            throw new TimeoutException("The sign-in stand-in did not start.");
        }

        Service = new AuthService(new HttpClient { BaseAddress = new Uri(address) });
    }

    public AuthService Service { get; }

    /// <summary>
    /// The stand-in prints the code before it answers, but the line reaches us a moment later.
    /// </summary>
    public string PrintedCode(string phone)
    {
        var code = string.Empty;
        Assert.True(SpinWait.SpinUntil(() => _codes.TryGetValue(phone, out code), TimeSpan.FromSeconds(10)));
        return code!;
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose()
    {
        _stub.Kill(entireProcessTree: true);
        _stub.Dispose();
    }
}

/// <summary>
/// In the "Culture" collection so no culture switch runs between a text's making and its check.
/// </summary>
[Collection("Culture")]
public sealed class AuthServiceTests(AuthStubFixture stub) : IClassFixture<AuthStubFixture>
{
    [Fact]
    public async Task LoginWithThePrintedCodeGivesTheUserAndAToken()
    {
        const string phone = "13900000001";
        var (sent, _, expiresInSeconds) = await stub.Service.SendOtpAsync(phone);
        Assert.True(sent);
        Assert.True(expiresInSeconds > 0);

        var result = await stub.Service.VerifyOtpAndLoginAsync(phone, stub.PrintedCode(phone));

        Assert.True(result.Success);
        Assert.Equal(phone, result.User!.PhoneNumber);
        Assert.NotEmpty(result.User.AccessToken);
    }

    [Fact]
    public async Task AWrongCodeIsRefusedWithTheServersMessage()
    {
        const string phone = "13900000002";
        await stub.Service.SendOtpAsync(phone);
        var wrongCode = stub.PrintedCode(phone) == "000000" ? "111111" : "000000";

        var result = await stub.Service.VerifyOtpAndLoginAsync(phone, wrongCode);

        Assert.False(result.Success);
        Assert.Equal("Wrong or expired code", result.ErrorMessage);
    }

    [Fact]
    public async Task RegisteringAPhoneTwiceIsRefusedWithTheServersMessage()
    {
        const string phone = "13900000003";
        Assert.True((await stub.Service.RegisterAsync(phone, "secret1")).Success);

        var again = await stub.Service.RegisterAsync(phone, "secret1");

        Assert.False(again.Success);
        Assert.Equal("This phone number already has an account", again.ErrorMessage);
    }

    [Fact]
    public async Task NothingListeningGivesTheNetworkError()
    {
        var service = new AuthService(new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{AuthStubFixture.FreePort()}/") });

        var (sent, error, _) = await service.SendOtpAsync("13900000004");

        Assert.False(sent);
        Assert.Equal(LanguageProvider.Instance.Error_NetworkError, error);
    }

    /// <summary>
    /// The failures the stand-in never gives: a 5xx page, a refusal with no message and a server
    /// that never answers, each with its own text.
    /// </summary>
    [Theory]
    [InlineData(502, "Error_ServerError")]
    [InlineData(400, "Error_SendOtpFailed")]
    [InlineData(0, "Error_RequestTimeout")]
    public async Task FailuresWithoutAServerMessageGiveTheirOwnText(int status, string key)
    {
        var client = new HttpClient(new FixedReply(status)) { BaseAddress = new Uri("http://auth.test/"), Timeout = TimeSpan.FromMilliseconds(200) };

        var (sent, error, _) = await new AuthService(client).SendOtpAsync("13900000005");

        Assert.False(sent);
        Assert.Equal(LanguageProvider.Instance[key], error);
    }

    /// <summary>
    /// Answers every request with a bare status; 0 never answers, so the client's timeout fires.
    /// </summary>
    private sealed class FixedReply(int status) : HttpMessageHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (status == 0)
            {
                await Task.Delay(Timeout.Infinite, cancellationToken);
            }

            return new HttpResponseMessage((HttpStatusCode)status);
        }
    }
}

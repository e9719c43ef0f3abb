using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace PeekSentry.WPF.Services;

/// <summary>
/// The signed-in user. The token travels here because AuthService keeps no login state.
/// </summary>
public sealed record UserInfo(string UserId, string PhoneNumber, string DisplayName, string AccessToken);

public sealed record AuthResult(bool Success, UserInfo? User, string? ErrorMessage);

/// <summary>
/// Client of the sign-in backend. It is stateless because AddHttpClient registers it as a
/// transient, so every caller's instance acts alike. It never throws: failures come back as text
/// a window can show as it is.
/// </summary>
public sealed class AuthService(HttpClient httpClient)
{
    private readonly HttpClient _httpClient = httpClient;

    public async Task<(bool Success, string ErrorMessage, int ExpiresInSeconds)> SendOtpAsync(string phone)
    {
        var (sent, error) = await PostAsync<CodeSent>("auth/send-code", new { phone }, LanguageProvider.Instance.Error_SendOtpFailed);
        return (sent != null, error ?? string.Empty, sent?.ExpiresInSeconds ?? 0);
    }

    public Task<AuthResult> VerifyOtpAndLoginAsync(string phone, string code) =>
        SignInAsync("auth/login", new { phone, code }, LanguageProvider.Instance.Error_LoginFailed);

    public Task<AuthResult> RegisterAsync(string phone, string password) =>
        SignInAsync("auth/register", new { phone, password }, LanguageProvider.Instance.Error_RegisterFailed);

    /// <summary>
    /// Best effort: the app signs out locally whatever the server answers.
    /// </summary>
    public Task LogoutAsync(UserInfo user) =>
        PostAsync<object>("auth/logout", new { }, string.Empty, user.AccessToken);

    private async Task<AuthResult> SignInAsync(string path, object body, string fallback)
    {
        var (user, error) = await PostAsync<UserInfo>(path, body, fallback);
        return new AuthResult(user != null, user, error);
    }

    /// <summary>
    /// Posts JSON and reads back either the answer or the text to show: the server's own message
    /// where it sends one, else the caller's fallback, or a text for the kind of failure.
    /// </summary>
    private async Task<(T? Value, string? Error)> PostAsync<T>(string path, object body, string fallback, string? token = null)
        where T : class
    {
        var texts = LanguageProvider.Instance;
        try
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = JsonContent.Create(body) };
            if (token != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            using var response = await _httpClient.SendAsync(request);
            var content = response.Content;
            if (response.IsSuccessStatusCode && content.Headers.ContentLength > 0 && await content.ReadFromJsonAsync<T>() is { } value)
            {
                return (value, null);
            }

            var message = content.Headers.ContentType?.MediaType == "application/json"
                ? (await content.ReadFromJsonAsync<ServerMessage>())?.Message
                : null;
            return (null, message ?? ((int)response.StatusCode >= 500 ? texts.Error_ServerError : fallback));
        }
        catch (HttpRequestException)
        {
            return (null, texts.Error_NetworkError);
        }
        catch (TaskCanceledException)
        {
            // HttpClient reports its own timeout this way.
            return (null, texts.Error_RequestTimeout);
        }
        catch (Exception)
        {
            return (null, texts.Error_Unknown);
        }
    }

    private sealed record CodeSent(int ExpiresInSeconds);

    private sealed record ServerMessage(string? Message);
}

/*
 * Phone-and-code login window. The send button checks the phone number, asks AuthService for a
 * one-time code and, on success, locks itself behind a 60-second countdown driven by a timer. The
 * login button checks the phone number and a six-character code, shows a loading state while
 * AuthService verifies them, then passes the returned user to the callback and closes. Both paths
 * report errors through one message text, which an empty string hides. Closing the window stops
 * and disposes any running countdown timer.
 */
using System;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

using PeekSentry.WPF.Behaviors;
using PeekSentry.WPF.Services;

namespace PeekSentry.WPF.Pages;

public partial class LoginPage : Window
{
    private readonly AuthService _authService;
    /// <summary>
    /// Seconds left before the send button is enabled again; it is only changed on the UI thread
    /// through the dispatcher.
    /// </summary>
    private int _countdownSeconds;
    private System.Timers.Timer? _countdownTimer;
    /// <summary>
    /// Called with the logged-in user just before this window closes; when null, a successful login
    /// only closes the window.
    /// </summary>
    private readonly Action<UserInfo>? _onLoginSuccess;

    public LoginPage(AuthService authService, Action<UserInfo>? onLoginSuccess)
    {
        _authService = authService;
        _onLoginSuccess = onLoginSuccess;
        InitializeComponent();
    }

    /// <summary>
    /// The button is disabled before the await and stays disabled until the countdown ends, so
    /// repeated clicks cannot send a second request; it is enabled again here only when sending
    /// fails.
    /// </summary>
    private async void SendCodeButton_Click(object sender, RoutedEventArgs e)
    {
        var phone = WatermarkTextBoxBehavior.GetInputText(PhoneTextBox).Trim();
        
        if (!IsValidPhoneNumber(phone))
        {
            ShowErrorMessage(LanguageProvider.Instance.Error_PhoneInvalid);
            return;
        }

        SendCodeButton.IsEnabled = false;
        var (success, errorMessage, _) = await _authService.SendOtpAsync(phone);

        if (success)
        {
            StartCountdown();
            // Hides any earlier validation error once the code has been sent.
            ShowErrorMessage(string.Empty);
        }
        else
        {
            ShowErrorMessage(errorMessage);
            SendCodeButton.IsEnabled = true;
        }
    }

    private async void LoginButton_Click(object sender, RoutedEventArgs e)
    {
        var phone = WatermarkTextBoxBehavior.GetInputText(PhoneTextBox).Trim();
        var code = WatermarkTextBoxBehavior.GetInputText(CodeTextBox).Trim();

        if (!IsValidPhoneNumber(phone))
        {
            ShowErrorMessage(LanguageProvider.Instance.Error_PhoneInvalid);
            return;
        }

        // Only the trimmed length is checked, so any six characters pass, e.g. "ab12cd".
        if (code.Length != 6)
        {
            ShowErrorMessage(LanguageProvider.Instance.Error_CodeInvalid);
            return;
        }

        SetLoginButtonLoading(true);

        var result = await _authService.VerifyOtpAndLoginAsync(phone, code);

        // The loading state is reset before the result is checked, so the button is usable again
        // after a failure.
        SetLoginButtonLoading(false);

        // A success flag without a user counts as a failure and goes to the message path.
        if (result.Success && result.User != null)
        {
            ShowErrorMessage(string.Empty);
            _onLoginSuccess?.Invoke(result.User);
            Close();
        }
        else
        {
            ShowErrorMessage(result.ErrorMessage ?? LanguageProvider.Instance.Error_LoginFailed);
        }
    }

    private void GoToRegisterButton_Click(object sender, RoutedEventArgs e)
    {
        // RegisterPage gets the same service and callback, so a login finished there reaches the
        // same handler.
        new RegisterPage(_authService, _onLoginSuccess).Show();
        Close();
    }

    /// <summary>
    /// Shows 60 at once, then each one-second tick counts down on the UI thread; after the 60th
    /// tick the count reaches 0, and the timer is stopped and disposed and the button gets its
    /// original label back.
    /// </summary>
    private void StartCountdown()
    {
        _countdownSeconds = 60;
        UpdateCountdownButton();

        _countdownTimer = new System.Timers.Timer(1000);
        _countdownTimer.Elapsed += (s, e) =>
        {
            // Elapsed fires on a thread-pool thread, so the counter and button are changed through
            // the dispatcher.
            Dispatcher.Invoke(() =>
            {
                _countdownSeconds--;
                if (_countdownSeconds <= 0)
                {
                    _countdownTimer?.Stop();
                    _countdownTimer?.Dispose();
                    SendCodeButton.IsEnabled = true;
                    SendCodeButton.Content = LanguageProvider.Instance.GetVerificationCode;
                }
                else
                {
                    UpdateCountdownButton();
                }
            });
        };
        _countdownTimer.Start();
    }

    private void UpdateCountdownButton()
    {
        SendCodeButton.Content = $"{_countdownSeconds}{LanguageProvider.Instance.Seconds}{LanguageProvider.Instance.RetryLater}";
    }

    /// <summary>
    /// Matches exactly 11 digits whose first digit is 1 and second is 3–9, e.g. 13812345678 passes
    /// and 12812345678 fails.
    /// </summary>
    internal static bool IsValidPhoneNumber(string phone)
    {
        return Regex.IsMatch(phone, @"^1[3-9]\d{9}$");
    }

    /// <summary>
    /// A null or empty message collapses the text block; the previous text stays in it while
    /// hidden.
    /// </summary>
    private void ShowErrorMessage(string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            ErrorMessageText.Visibility = Visibility.Collapsed;
        }
        else
        {
            ErrorMessageText.Text = message;
            ErrorMessageText.Visibility = Visibility.Visible;
        }
    }

    /// <summary>
    /// Finds the progress bar and label by name inside the button's control template; if either is
    /// missing, only the enabled state changes.
    /// </summary>
    private void SetLoginButtonLoading(bool isLoading)
    {
        LoginButton.IsEnabled = !isLoading;
        var template = LoginButton.Template;
        var progressBar = template.FindName("ProgressRing", LoginButton) as ProgressBar;
        var contentText = template.FindName("ContentText", LoginButton) as TextBlock;

        if (progressBar != null && contentText != null)
        {
            if (isLoading)
            {
                progressBar.Visibility = Visibility.Visible;
                progressBar.IsIndeterminate = true;
                contentText.Text = LanguageProvider.Instance.LoggingIn;
            }
            else
            {
                progressBar.Visibility = Visibility.Collapsed;
                progressBar.IsIndeterminate = false;
                contentText.Text = LanguageProvider.Instance.Login;
            }
        }
    }

    /// <summary>
    /// Stops and releases the countdown timer if one was started.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
        _countdownTimer?.Stop();
        _countdownTimer?.Dispose();
        base.OnClosed(e);
    }
}

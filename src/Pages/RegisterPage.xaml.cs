/*
 * Checks the sign-up fields, registers through AuthService and, on success, hands the new user to
 * the login callback and closes. Any failure, whether a local check or the server's answer, ends
 * in the same error text. The "go to login" button passes the same service and callback on, so
 * either window can finish the sign-in.
 */
using System.Windows;

using PeekSentry.WPF.Behaviors;
using PeekSentry.WPF.Services;

namespace PeekSentry.WPF.Pages;

/// <summary>
/// Sign-up window. It hands the new user to the same callback LoginPage uses, so a sign-up ends
/// where a login does.
/// </summary>
public sealed partial class RegisterPage : Window
{
    private readonly AuthService _authService;
    /// <summary>
    /// Nullable: when null, a successful sign-up only closes this window.
    /// </summary>
    private readonly Action<UserInfo>? _onLoginSuccess;

    public RegisterPage(AuthService authService, Action<UserInfo>? onLoginSuccess)
    {
        _authService = authService;
        _onLoginSuccess = onLoginSuccess;
        InitializeComponent();
    }

    private async void RegisterButton_Click(object sender, RoutedEventArgs e)
    {
        var texts = LanguageProvider.Instance;
        // GetInputText returns empty while the grey hint is showing, so the hint itself can never
        // pass as a phone number.
        var phone = WatermarkTextBoxBehavior.GetInputText(PhoneTextBox).Trim();
        var password = PasswordBox.Password;

        // LoginPage's own phone rule, then the fields top to bottom.
        var error = !LoginPage.IsValidPhoneNumber(phone) ? texts.Error_PhoneInvalid
            : password.Length == 0 ? texts.Error_PasswordEmpty
            : password.Length < 6 ? texts.Error_PasswordTooShort
            : password != ConfirmPasswordBox.Password ? texts.Error_PasswordMismatch
            : null;

        // A null error means every local check passed. A server failure sets error below, so both
        // kinds of failure reach the shared display lines at the end.
        if (error == null)
        {
            SetLoading(true);
            var result = await _authService.RegisterAsync(phone, password);
            // Runs before the result is checked, so the button comes back on failure.
            // RegisterAsync reports failures in its result instead of throwing, so this line is
            // reached.
            SetLoading(false);

            if (result.Success && result.User != null)
            {
                _onLoginSuccess?.Invoke(result.User);
                Close();
                return;
            }

            // Falls back to the generic text when the result carries no message.
            error = result.ErrorMessage ?? texts.Error_RegisterFailed;
        }

        ErrorMessageText.Text = error;
        ErrorMessageText.Visibility = Visibility.Visible;
    }

    private void GoToLoginButton_Click(object sender, RoutedEventArgs e)
    {
        // Passes the same service and callback on, so a login started here ends where a sign-up
        // would.
        new LoginPage(_authService, _onLoginSuccess).Show();
        Close();
    }

    private void SetLoading(bool isLoading)
    {
        RegisterButton.IsEnabled = !isLoading;
        RegisterProgress.Visibility = isLoading ? Visibility.Visible : Visibility.Collapsed;
        // Both labels are read from LanguageProvider on each call, so they follow the language in
        // use at that moment.
        RegisterText.Text = isLoading ? LanguageProvider.Instance.Registering : LanguageProvider.Instance.Register;
    }
}

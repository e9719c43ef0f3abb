using System.ComponentModel;
using PeekSentry.WPF.Services;
using Xunit;

namespace PeekSentry.WPF.Tests;

/// <summary>
/// Strings.Culture is static, so every test that switches or depends on the culture joins the
/// "Culture" collection, whose tests never run in parallel.
/// </summary>
[Collection("Culture")]
public sealed class LanguageProviderTests
{
    [Fact]
    public void SwitchChangesTextAndRaisesEmptyName()
    {
        var provider = LanguageProvider.Instance;
        var names = new List<string?>();
        PropertyChangedEventHandler handler = (_, e) => names.Add(e.PropertyName);
        provider.PropertyChanged += handler;
        try
        {
            LanguageManager.Instance.SwitchLanguage("en");
            Assert.Equal("Log in", provider.Login);
            Assert.Equal("Log in", provider["Login"]);
            LanguageManager.Instance.SwitchLanguage("zh-CN");
            Assert.Equal("登录", provider.Login);
            Assert.Equal(new string?[] { "", "" }, names);
        }
        finally
        {
            provider.PropertyChanged -= handler;
        }
    }

    [Fact]
    public void UnknownKeyComesBackAsKey()
    {
        Assert.Equal("NoSuchKey", LanguageProvider.Instance["NoSuchKey"]);
    }
}

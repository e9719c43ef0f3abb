#pragma warning disable 1591

namespace PeekSentry.WPF.Resources {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public static class Strings {
        
        private static readonly global::System.Lazy<global::System.Resources.ResourceManager> _resourceManager = new global::System.Lazy<global::System.Resources.ResourceManager>(() => new global::System.Resources.ResourceManager("PeekSentry.WPF.Resources.Strings", typeof(Strings).Assembly));

        private static global::System.Globalization.CultureInfo _culture;
        
        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                return _resourceManager.Value;
            }
        }
        
        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   覆盖当前线程的 CurrentUICulture 属性。
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                if (_culture == null) {
                    return global::System.Globalization.CultureInfo.CurrentUICulture;
                }
                return _culture;
            }
            set {
                _culture = value;
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 PeekSentry。
        /// </summary>
        public static string AppTitle {
            get {
                return GetString("AppTitle");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 简洁模式。
        /// </summary>
        public static string SimpleMode {
            get {
                return GetString("SimpleMode");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 专业模式。
        /// </summary>
        public static string ProfessionalMode {
            get {
                return GetString("ProfessionalMode");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 开启守卫。
        /// </summary>
        public static string StartProtection {
            get {
                return GetString("StartProtection");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 停止守卫。
        /// </summary>
        public static string StopProtection {
            get {
                return GetString("StopProtection");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 测试通知。
        /// </summary>
        public static string TestNotification {
            get {
                return GetString("TestNotification");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 登录。
        /// </summary>
        public static string Login {
            get {
                return GetString("Login");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 退出登录。
        /// </summary>
        public static string Logout {
            get {
                return GetString("Logout");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 安全登录。
        /// </summary>
        public static string SecureLogin {
            get {
                return GetString("SecureLogin");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 保护您的数字隐私。
        /// </summary>
        public static string ProtectYourDigitalPrivacy {
            get {
                return GetString("ProtectYourDigitalPrivacy");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 手机号。
        /// </summary>
        public static string PhoneNumber {
            get {
                return GetString("PhoneNumber");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 验证码。
        /// </summary>
        public static string VerificationCode {
            get {
                return GetString("VerificationCode");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 获取验证码。
        /// </summary>
        public static string GetVerificationCode {
            get {
                return GetString("GetVerificationCode");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 还没有账号？.
        /// </summary>
        public static string NoAccountYet {
            get {
                return GetString("NoAccountYet");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 立即注册.
        /// </summary>
        public static string RegisterNow {
            get {
                return GetString("RegisterNow");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 欢迎.
        /// </summary>
        public static string Welcome {
            get {
                return GetString("Welcome");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 欢迎使用 PeekSentry.
        /// </summary>
        public static string WelcomeToPeekSentry {
            get {
                return GetString("WelcomeToPeekSentry");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 快捷操作.
        /// </summary>
        public static string QuickActions {
            get {
                return GetString("QuickActions");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 刷新权限.
        /// </summary>
        public static string RefreshPermissions {
            get {
                return GetString("RefreshPermissions");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 进入工坐台.
        /// </summary>
        public static string EnterWorkstation {
            get {
                return GetString("EnterWorkstation");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 权限中心.
        /// </summary>
        public static string OnboardingStep1 {
            get {
                return GetString("OnboardingStep1");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 推荐设置.
        /// </summary>
        public static string OnboardingStep2 {
            get {
                return GetString("OnboardingStep2");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 工坐台导览.
        /// </summary>
        public static string OnboardingStep3 {
            get {
                return GetString("OnboardingStep3");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 完成.
        /// </summary>
        public static string OnboardingStep4 {
            get {
                return GetString("OnboardingStep4");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 推荐设置.
        /// </summary>
        public static string RecommendedSettings {
            get {
                return GetString("RecommendedSettings");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 开机自启动：.
        /// </summary>
        public static string ToggleStartup {
            get {
                return GetString("ToggleStartup");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 当前步骤.
        /// </summary>
        public static string CurrentStep {
            get {
                return GetString("CurrentStep");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 上一步.
        /// </summary>
        public static string Previous {
            get {
                return GetString("Previous");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 下一步.
        /// </summary>
        public static string Next {
            get {
                return GetString("Next");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 权限与系统设置.
        /// </summary>
        public static string PermissionsAndSystemSettings {
            get {
                return GetString("PermissionsAndSystemSettings");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 权限就绪度.
        /// </summary>
        public static string PermissionReadiness {
            get {
                return GetString("PermissionReadiness");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 工坐台状态.
        /// </summary>
        public static string WorkstationStatus {
            get {
                return GetString("WorkstationStatus");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 选择语言.
        /// </summary>
        public static string SelectLanguage {
            get {
                return GetString("SelectLanguage");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 中文.
        /// </summary>
        public static string Chinese {
            get {
                return GetString("Chinese");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 English.
        /// </summary>
        public static string English {
            get {
                return GetString("English");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 手机号不能为空.
        /// </summary>
        public static string Error_PhoneEmpty {
            get {
                return GetString("Error_PhoneEmpty");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 请输入11位有效的中国大陆手机号.
        /// </summary>
        public static string Error_PhoneInvalid {
            get {
                return GetString("Error_PhoneInvalid");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 请求超时，请稍后重试.
        /// </summary>
        public static string Error_RequestTimeout {
            get {
                return GetString("Error_RequestTimeout");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 服务器错误，请稍后重试.
        /// </summary>
        public static string Error_ServerError {
            get {
                return GetString("Error_ServerError");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 未知错误，请稍后重试.
        /// </summary>
        public static string Error_Unknown {
            get {
                return GetString("Error_Unknown");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 请输入验证码.
        /// </summary>
        public static string Error_CodeEmpty {
            get {
                return GetString("Error_CodeEmpty");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 请输入6位验证码.
        /// </summary>
        public static string Error_CodeInvalid {
            get {
                return GetString("Error_CodeInvalid");
            }
        }
        
        /// <summary>
        ///   查找本地化的资源，类似于 登录失败.
        /// </summary>
        public static string Error_LoginFailed {
            get {
                return GetString("Error_LoginFailed");
            }
        }
        
        private static string GetString(string name) {
            try {
                return _resourceManager.Value.GetString(name, Culture) ?? name;
            }
            catch {
                return name;
            }
        }
    }
}

#pragma warning restore 1591

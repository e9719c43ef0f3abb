/*
 * Serves localized UI text to WPF bindings through one shared instance. Each named property and
 * the string indexer look up a key in the Strings resources for Strings.Culture at the moment they
 * are read. If nothing is found or the lookup throws, the key itself is returned. Nothing is
 * cached, so a read after a language switch already yields the new text. The constructor hooks
 * LanguageManager's LanguageChanged event, and each time it fires the instance raises
 * PropertyChanged with an empty name, so bound controls read every property again and pick up the
 * new culture.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PeekSentry.WPF.Resources;

namespace PeekSentry.WPF.Services;

/// <summary>
/// Sealed and with a private constructor, so Instance is the only object of this type, and every
/// binding that reaches it shares its one PropertyChanged event.
/// </summary>
public sealed class LanguageProvider : INotifyPropertyChanged
{
    /// <summary>
    /// Set by the type's static initializer on first access, which runs the constructor and so
    /// subscribes to LanguageManager before any caller can read a label through Instance.
    /// </summary>
    public static LanguageProvider Instance { get; } = new LanguageProvider();

    /// <summary>
    /// Private so no second instance can subscribe to LanguageManager and raise its own separate
    /// set of change notifications.
    /// </summary>
    private LanguageProvider()
    {
        // Reading LanguageManager.Instance here means creating the provider also brings that
        // manager into existence if nothing has yet. No code here detaches the handler, and the
        // provider stays reachable through its static property for the life of the process, so
        // notifications arrive after every language switch.
        LanguageManager.Instance.LanguageChanged += OnLanguageChanged;
    }

    /// <summary>
    /// Nullable because it has no handlers until something binds to or subscribes on the object;
    /// OnPropertyChanged checks for that before raising it.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    // Expose a simple indexer so XAML can use {Binding [key]}  
    public string this[string key] => GetString(key);

    // Common strings for convenient access
    /// <summary>
    /// Each property name matches its resource key exactly, so adding a string means adding the key
    /// to Strings and a property with the same literal; a typo in the literal shows the key itself
    /// on screen rather than failing.
    /// </summary>
    public string AppTitle => GetString("AppTitle");
    /// <summary>
    /// Every property is computed on each read rather than stored, so after LanguageChanged a
    /// binding's re-read returns text in the new culture; there is no backing field that would also
    /// need refreshing.
    /// </summary>
    public string SimpleMode => GetString("SimpleMode");
    public string ProfessionalMode => GetString("ProfessionalMode");
    public string StartProtection => GetString("StartProtection");
    public string StopProtection => GetString("StopProtection");
    public string TestNotification => GetString("TestNotification");
    public string Login => GetString("Login");
    public string Logout => GetString("Logout");
    public string SecureLogin => GetString("SecureLogin");
    public string ProtectYourDigitalPrivacy => GetString("ProtectYourDigitalPrivacy");
    public string PhoneNumber => GetString("PhoneNumber");
    public string VerificationCode => GetString("VerificationCode");
    public string GetVerificationCode => GetString("GetVerificationCode");
    public string NoAccountYet => GetString("NoAccountYet");
    public string RegisterNow => GetString("RegisterNow");
    public string Welcome => GetString("Welcome");
    public string WelcomeToPeekSentry => GetString("WelcomeToPeekSentry");
    public string QuickActions => GetString("QuickActions");
    public string RefreshPermissions => GetString("RefreshPermissions");
    public string EnterWorkstation => GetString("EnterWorkstation");
    public string OnboardingStep1 => GetString("OnboardingStep1");
    public string OnboardingStep2 => GetString("OnboardingStep2");
    public string OnboardingStep3 => GetString("OnboardingStep3");
    public string OnboardingStep4 => GetString("OnboardingStep4");
    public string RecommendedSettings => GetString("RecommendedSettings");
    public string ToggleStartup => GetString("ToggleStartup");
    public string CurrentStep => GetString("CurrentStep");
    public string Previous => GetString("Previous");
    public string Next => GetString("Next");
    public string PermissionsAndSystemSettings => GetString("PermissionsAndSystemSettings");
    public string PermissionReadiness => GetString("PermissionReadiness");
    public string WorkstationStatus => GetString("WorkstationStatus");
    public string SelectLanguage => GetString("SelectLanguage");
    /// <summary>
    /// The language names come from the active culture's resources like every other label, so how
    /// each name is spelled depends on what that culture's resources hold for these keys.
    /// </summary>
    public string Chinese => GetString("Chinese");
    public string English => GetString("English");
    
    /// <summary>
    /// A key missing from the active culture's resources falls back through ResourceManager's
    /// culture chain to the neutral resources before GetString settles on returning the key name.
    /// </summary>
    public string OnboardingWelcomeTitle => GetString("OnboardingWelcomeTitle");
    public string OnboardingWelcomeDesc => GetString("OnboardingWelcomeDesc");
    public string OnboardingQuickActions => GetString("OnboardingQuickActions");
    public string OnboardingQuickActionsDesc => GetString("OnboardingQuickActionsDesc");
    public string OnboardingGuideSteps => GetString("OnboardingGuideSteps");
    public string OnboardingCompletionHint => GetString("OnboardingCompletionHint");
    public string OnboardingCompletionStep1 => GetString("OnboardingCompletionStep1");
    public string OnboardingCompletionStep2 => GetString("OnboardingCompletionStep2");
    public string OnboardingCompletionStep3 => GetString("OnboardingCompletionStep3");
    public string OnboardingOpenCameraSettings => GetString("OnboardingOpenCameraSettings");
    public string OnboardingOpenMicrophoneSettings => GetString("OnboardingOpenMicrophoneSettings");
    public string OnboardingOpenNotificationSettings => GetString("OnboardingOpenNotificationSettings");

    /// <summary>
    /// ResourceManager matches names exactly and case-sensitively by default, so SimpleModeTitle
    /// and the plain SimpleMode key are separate entries and never collide.
    /// </summary>
    public string SimpleModeTitle => GetString("SimpleModeTitle");
    public string SimpleModeDesc => GetString("SimpleModeDesc");
    public string SimpleModeMainAction => GetString("SimpleModeMainAction");
    public string SimpleModeActionHint => GetString("SimpleModeActionHint");
    public string SimpleModeQuickGuide => GetString("SimpleModeQuickGuide");
    public string SimpleModeGuideDesc => GetString("SimpleModeGuideDesc");
    public string SimpleModeGuideSwitch => GetString("SimpleModeGuideSwitch");
    public string SimpleModeStatus => GetString("SimpleModeStatus");
    public string SimpleModeAlert => GetString("SimpleModeAlert");
    public string SimpleModeDuration => GetString("SimpleModeDuration");
    public string SimpleModeSuggestion => GetString("SimpleModeSuggestion");
    public string SimpleModeSuggestionDesc => GetString("SimpleModeSuggestionDesc");

    /// <summary>
    /// Names ending in Desc pair a heading with its description only by naming; each getter fetches
    /// its own key independently, so one half of a pair can exist in the resources without the
    /// other.
    /// </summary>
    public string ProfessionalModeTitle => GetString("ProfessionalModeTitle");
    public string ProfessionalModeDesc => GetString("ProfessionalModeDesc");
    public string RealtimeWorkspace => GetString("RealtimeWorkspace");
    public string RealtimeWorkspaceDesc => GetString("RealtimeWorkspaceDesc");
    public string Overview => GetString("Overview");
    public string Risk => GetString("Risk");
    public string Linkage => GetString("Linkage");
    public string DeviceStatus => GetString("DeviceStatus");
    public string DeviceStatusDesc => GetString("DeviceStatusDesc");
    public string Camera => GetString("Camera");
    public string EngineStatus => GetString("EngineStatus");
    public string EngineStatusDesc => GetString("EngineStatusDesc");
    public string DetectionAndTuning => GetString("DetectionAndTuning");
    public string DetectionAndTuningDesc => GetString("DetectionAndTuningDesc");
    public string BasicProtectionConfig => GetString("BasicProtectionConfig");
    public string BasicProtectionConfigDesc => GetString("BasicProtectionConfigDesc");
    public string ModuleSwitches => GetString("ModuleSwitches");
    public string EnableCameraDetection => GetString("EnableCameraDetection");
    public string EnableMicrophoneDetection => GetString("EnableMicrophoneDetection");
    public string EnableRadar => GetString("EnableRadar");
    public string EnableCamouflage => GetString("EnableCamouflage");
    public string VisualDetection => GetString("VisualDetection");
    public string FaceThreshold => GetString("FaceThreshold");
    public string MillimeterWaveRadar => GetString("MillimeterWaveRadar");
    public string DeviceModel => GetString("DeviceModel");
    public string PreferredSerialPortHint => GetString("PreferredSerialPortHint");
    /// <summary>
    /// The literal keeps the upper-case COM, and because lookups are case-sensitive, a resource
    /// named PreferredComPort would not be found here and the key would show instead.
    /// </summary>
    public string PreferredCOMPort => GetString("PreferredCOMPort");
    public string AlertMinDistance => GetString("AlertMinDistance");
    public string AlertMaxDistance => GetString("AlertMaxDistance");
    public string DistanceInputHint => GetString("DistanceInputHint");
    public string TargetPersonThreshold => GetString("TargetPersonThreshold");
    public string SamplingRhythm => GetString("SamplingRhythm");
    public string MonitoringInterval => GetString("MonitoringInterval");
    public string Seconds => GetString("Seconds");
    public string CameraResolution => GetString("CameraResolution");
    public string AudioTuning => GetString("AudioTuning");
    public string AudioTuningDesc => GetString("AudioTuningDesc");
    public string EnvironmentSensitivity => GetString("EnvironmentSensitivity");
    public string OverlayAndLinkage => GetString("OverlayAndLinkage");
    public string OverlayAndLinkageDesc => GetString("OverlayAndLinkageDesc");
    public string OverlayParams => GetString("OverlayParams");
    public string EnablePrivacyOverlay => GetString("EnablePrivacyOverlay");
    public string OverlayDimming => GetString("OverlayDimming");
    public string OverlayBlur => GetString("OverlayBlur");
    public string LinkageDesktopSwitch => GetString("LinkageDesktopSwitch");
    public string SwitchDesktopOnAlert => GetString("SwitchDesktopOnAlert");
    public string TargetVirtualDesktop => GetString("TargetVirtualDesktop");
    public string RuntimeSummary => GetString("RuntimeSummary");
    public string RuntimeSummaryDesc => GetString("RuntimeSummaryDesc");
    public string CurrentRunning => GetString("CurrentRunning");
    public string KeyModules => GetString("KeyModules");
    public string RecentLogs => GetString("RecentLogs");
    public string RetryLater => GetString("RetryLater");
    public string LoggingIn => GetString("LoggingIn");
    public string Register => GetString("Register");
    public string Registering => GetString("Registering");
    public string CreateAccount => GetString("CreateAccount");
    public string StartPrivacyJourney => GetString("StartPrivacyJourney");
    public string Password => GetString("Password");
    public string ConfirmPassword => GetString("ConfirmPassword");
    public string AlreadyHaveAccount => GetString("AlreadyHaveAccount");
    public string LoginNow => GetString("LoginNow");
    public string CameraPermissionWarning => GetString("CameraPermissionWarning");
    public string MicrophonePermissionWarning => GetString("MicrophonePermissionWarning");
    public string ProtectionRunning => GetString("ProtectionRunning");
    public string ProtectionWaiting => GetString("ProtectionWaiting");
    public string ProtectionRunningDetail => GetString("ProtectionRunningDetail");
    public string ProtectionWaitingDetail => GetString("ProtectionWaitingDetail");
    public string InspectionView => GetString("InspectionView");
    public string TuningView => GetString("TuningView");
    public string DisposalView => GetString("DisposalView");
    public string FullView => GetString("FullView");
    public string MinimalView => GetString("MinimalView");
    public string CustomView => GetString("CustomView");
    /// <summary>
    /// The underscore is just part of the key string, not a separator the lookup interprets;
    /// LayoutSummary_Full is fetched as that whole literal.
    /// </summary>
    public string LayoutSummary_Full => GetString("LayoutSummary_Full");
    public string LayoutSummary_Minimal => GetString("LayoutSummary_Minimal");
    public string LayoutSummary_Custom => GetString("LayoutSummary_Custom");
    public string RecommendDisposalView => GetString("RecommendDisposalView");
    public string RecommendInspectionView => GetString("RecommendInspectionView");
    public string RecommendTuningView => GetString("RecommendTuningView");
    public string HighRiskPending => GetString("HighRiskPending");
    public string AlertPending => GetString("AlertPending");
    public string ProtectionRunningState => GetString("ProtectionRunningState");
    public string IdlePending => GetString("IdlePending");
    public string JointHighRiskAlert => GetString("JointHighRiskAlert");
    public string RealTimeMonitoring => GetString("RealTimeMonitoring");
    public string CurrentlyIdle => GetString("CurrentlyIdle");
    
    // Error Messages
    /// <summary>
    /// Error messages shown by login, registration and request handling, keyed with an Error_
    /// prefix.
    /// </summary>
    public string Error_PhoneEmpty => GetString("Error_PhoneEmpty");
    public string Error_PhoneInvalid => GetString("Error_PhoneInvalid");
    public string Error_CodeInvalid => GetString("Error_CodeInvalid");
    public string Error_PasswordEmpty => GetString("Error_PasswordEmpty");
    public string Error_PasswordTooShort => GetString("Error_PasswordTooShort");
    public string Error_PasswordMismatch => GetString("Error_PasswordMismatch");
    public string Error_LoginFailed => GetString("Error_LoginFailed");
    public string Error_RegisterFailed => GetString("Error_RegisterFailed");
    public string Error_SendOtpFailed => GetString("Error_SendOtpFailed");
    /// <summary>
    /// These fall back to the key name like every other label, so an error string missing from the
    /// resources still surfaces as non-empty text, for example the literal Error_NetworkError.
    /// </summary>
    public string Error_NetworkError => GetString("Error_NetworkError");
    public string Error_NotLoggedIn => GetString("Error_NotLoggedIn");
    public string Error_GetUserInfoFailed => GetString("Error_GetUserInfoFailed");
    public string Error_RequestTimeout => GetString("Error_RequestTimeout");
    public string Error_ServerError => GetString("Error_ServerError");
    public string Error_Unknown => GetString("Error_Unknown");
    
    // Password Strength Messages
    /// <summary>
    /// Strength labels and the match hint for the password fields.
    /// </summary>
    public string PasswordStrength_Weak => GetString("PasswordStrength_Weak");
    public string PasswordStrength_Medium => GetString("PasswordStrength_Medium");
    public string PasswordStrength_Strong => GetString("PasswordStrength_Strong");
    public string PasswordStrength_VeryStrong => GetString("PasswordStrength_VeryStrong");
    /// <summary>
    /// This key has no PasswordStrength_ prefix even though it sits with the strength labels; its
    /// resource entry is the bare name.
    /// </summary>
    public string PasswordMatch => GetString("PasswordMatch");
    
    // Verification Code
    public string Error_CodeEmpty => GetString("Error_CodeEmpty");

    /// <summary>
    /// Status, Log and Default keys are read the same way as labels. A caller that stores the
    /// returned text keeps the culture it was read in, since the change notification only makes
    /// live bindings read again.
    /// </summary>
    public string Status_PreparingWorkbench => GetString("Status_PreparingWorkbench");
    public string Status_PendingCheck => GetString("Status_PendingCheck");
    public string Status_PreviewPerformancePending => GetString("Status_PreviewPerformancePending");
    public string Status_HardwareProfilePending => GetString("Status_HardwareProfilePending");
    public string Status_WaitingFirstCapture => GetString("Status_WaitingFirstCapture");
    public string Status_NotStarted => GetString("Status_NotStarted");
    public string Status_PollingStandby => GetString("Status_PollingStandby");
    public string Status_WaitingTrigger => GetString("Status_WaitingTrigger");
    public string Status_StorageCleanupNotRun => GetString("Status_StorageCleanupNotRun");
    public string Status_ArchiveNotRun => GetString("Status_ArchiveNotRun");
    public string Status_NotSynced => GetString("Status_NotSynced");
    public string Status_WelcomeOnboarding => GetString("Status_WelcomeOnboarding");
    public string Status_NotTriggered => GetString("Status_NotTriggered");
    public string Status_WorkbenchReady => GetString("Status_WorkbenchReady");
    public string Status_PermissionsPending => GetString("Status_PermissionsPending");
    public string Status_VirtualDesktopPending => GetString("Status_VirtualDesktopPending");
    public string Status_DetectionSummaryDefault => GetString("Status_DetectionSummaryDefault");
    public string Status_WorkbenchInitialized => GetString("Status_WorkbenchInitialized");
    public string Status_PermissionsSynced => GetString("Status_PermissionsSynced");
    public string Log_PlatformInitComplete => GetString("Log_PlatformInitComplete");
    public string Default_OperatorName => GetString("Default_OperatorName");
    public string SwitchLanguage => GetString("SwitchLanguage");
    public string ProtectionToggleShortcutHint => GetString("ProtectionToggleShortcutHint");
    public string DeviceCheck_Title => GetString("DeviceCheck_Title");
    public string DeviceCheck_InProgress => GetString("DeviceCheck_InProgress");
    public string DeviceCheck_CameraUnavailable => GetString("DeviceCheck_CameraUnavailable");
    public string DeviceCheck_MicrophoneUnavailable => GetString("DeviceCheck_MicrophoneUnavailable");
    public string DeviceCheck_RadarUnavailable => GetString("DeviceCheck_RadarUnavailable");
    public string DeviceCheck_NoModuleEnabled => GetString("DeviceCheck_NoModuleEnabled");
    public string DeviceCheck_Failed => GetString("DeviceCheck_Failed");
    public string DeviceCheck_Passed => GetString("DeviceCheck_Passed");
    /// <summary>
    /// These are the last named properties; any other key can still be read through the indexer,
    /// which goes through the same GetString path and fallback.
    /// </summary>
    public string Overlay_Manual => GetString("Overlay_Manual");
    public string Overlay_ManualStatus => GetString("Overlay_ManualStatus");
    public string Overlay_ManualLog => GetString("Overlay_ManualLog");
    public string Overlay_ManualHint => GetString("Overlay_ManualHint");
    public string Overlay_EscHint => GetString("Overlay_EscHint");
    public string Overlay_DesktopSwap => GetString("Overlay_DesktopSwap");
    public string Overlay_DesktopSwapHint => GetString("Overlay_DesktopSwapHint");
    public string Overlay_DesktopSwitched => GetString("Overlay_DesktopSwitched");
    public string Overlay_DesktopUnsupported => GetString("Overlay_DesktopUnsupported");

    /// <summary>
    /// The result comes from one of three paths. Normally it is the value for key in
    /// Strings.Culture, falling back along the culture chain. If ResourceManager returns null
    /// because no culture holds the key, the key itself is returned, and the key is also returned
    /// when the lookup throws. For example, GetString("AppTitle") yields the translated title,
    /// while a key with no entry such as "Missing" yields "Missing". A null key makes
    /// ResourceManager throw ArgumentNullException, which the catch turns into returning that same
    /// null.
    /// </summary>
    private string GetString(string key)
    {
        // The try covers the whole lookup, including the first-time loading of the resource set,
        // so a missing resource set yields key names on screen instead of an exception escaping
        // into a binding.
        try
        {
            return Strings.ResourceManager.GetString(key, Strings.Culture) ?? key;
        }
        catch
        {
            // The catch takes every exception type and neither logs nor rethrows; nothing
            // remembers the failure, so the next read tries the lookup again.
            return key;
        }
    }

    /// <summary>
    /// An empty name means every property changed, so no label has to be named one by one.
    /// </summary>
    private void OnLanguageChanged(object? sender, EventArgs e)
    {
        // WPF re-reads every binding to this object, the indexer's included, on an empty name.
        OnPropertyChanged(string.Empty);
    }

    /// <summary>
    /// CallerMemberName fills the name only when the argument is omitted; the caller in this class
    /// passes string.Empty explicitly, so the attribute does not apply there.
    /// </summary>
    private void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        // The null-conditional reads the delegate once, so a handler detached between the check
        // and the call cannot cause a null reference; with no handlers attached nothing is raised.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

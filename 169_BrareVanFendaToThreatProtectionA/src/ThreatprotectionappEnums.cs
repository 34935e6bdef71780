/// * <summary>
/// 0 - none
/// 1 - succeeded
/// 2 - failed
/// 3 - not attempted due to user choice
///  * </summary>
public enum ThreatprotectionappDeletionStatus
{
    /// <summary>
    /// These numbers cross the native boundary as they are, so renumbering changes what the tracker
    /// receives.
    /// </summary>
    ThreatprotectionappDeletionStatusNone = 0,
    ThreatprotectionappDeletionStatusSucess = 1,
    ThreatprotectionappDeletionStatusFailure = 2,
    ThreatprotectionappDeletionStatusNotAttemptedDueToUserChoice = 3,
}

/// * <summary>
/// Represents the device type
///  * </summary>
public enum ThreatprotectionappDeviceType
{
    ThreatprotectionappDeviceTypeUndefined = 0,
    /// <summary>
    /// DeviceContextSetter only ever sends Desktop.
    /// </summary>
    ThreatprotectionappDeviceTypeDesktop = 1,
    ThreatprotectionappDeviceTypeMobile = 2,
    ThreatprotectionappDeviceTypeServer = 3,
}

/// * <summary>
/// Represents the event status
///  * </summary>
public enum ThreatprotectionappEventStatus
{
    ThreatprotectionappEventStatusAttempt = 0,
    ThreatprotectionappEventStatusSuccess = 1,
    ThreatprotectionappEventStatusFailureDueToUserInterrupt = 2,
    ThreatprotectionappEventStatusFailureDueToRuntimeException = 3,
}

/// * <summary>
/// Represents the event trigger
///  * </summary>
public enum ThreatprotectionappEventTrigger
{
    ThreatprotectionappEventTriggerUser = 0,
    /// <summary>
    /// FileScannerEvents always reports App.
    /// </summary>
    ThreatprotectionappEventTriggerApp = 1,
}

/// * <summary>
/// Log level
///  * </summary>
public enum ThreatprotectionappLogLevel
{
    ThreatprotectionappLogLevelInfo = 0,
    ThreatprotectionappLogLevelDebug = 1,
    ThreatprotectionappLogLevelError = 2,
    ThreatprotectionappLogLevelCritical = 3,
}

/// * <summary>
/// Represents the notification category
///  * </summary>
public enum ThreatprotectionappNotificationCategory
{
    ThreatprotectionappNotificationCategoryInApp = 0,
    ThreatprotectionappNotificationCategoryPush = 1,
}

/// * <summary>
/// Represents optional bool value and/or value sent from UI or actual library state  
/// Different enum helps to ensure type safety
///  * </summary>
public enum ThreatprotectionappOptBool
{
    /// <summary>
    /// Same numbering as FileCleanState: None 0, True 1, False 2.
    /// </summary>
    ThreatprotectionappOptBoolNone = 0,
    ThreatprotectionappOptBoolTrue = 1,
    ThreatprotectionappOptBoolFalse = 2,
}

/// * <summary>
/// scan statuses
///  * </summary>
public enum ThreatprotectionappScanStatus
{
    ThreatprotectionappScanStatusStarted = 0,
    ThreatprotectionappScanStatusEnded = 1,
    ThreatprotectionappScanStatusTimeout = 2,
    ThreatprotectionappScanStatusCancelled = 3,
    ThreatprotectionappScanStatusCrashed = 4,
}

/// * <summary>
/// Represents the type of UI item shown
///  * </summary>
public enum ThreatprotectionappUserInterfaceItemType
{
    ThreatprotectionappUserInterfaceItemTypeButton = 0,
    ThreatprotectionappUserInterfaceItemTypeCheckBox = 1,
    ThreatprotectionappUserInterfaceItemTypeRadioButton = 2,
    ThreatprotectionappUserInterfaceItemTypeSwitch = 3,
    ThreatprotectionappUserInterfaceItemTypeSlider = 4,
    ThreatprotectionappUserInterfaceItemTypeTextBox = 5,
    ThreatprotectionappUserInterfaceItemTypeDropdown = 6,
    ThreatprotectionappUserInterfaceItemTypeTabOrScreen = 7,
    /// <summary>
    /// No UIItemType case maps here, so UiEvents never sends Hyperlink.
    /// </summary>
    ThreatprotectionappUserInterfaceItemTypeHyperlink = 8,
}

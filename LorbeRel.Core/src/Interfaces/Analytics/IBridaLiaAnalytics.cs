using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

namespace LorbeRel.Core.Interfaces.Analytics;

/// <summary>
/// Application-level analytics: UI interactions and the login, logout and meshnet device flows.
/// Durations are in milliseconds.
/// </summary>
public interface IBridaLiaAnalytics
{
    void ButtonClicked(string fromReference, string itemName, string? eventRegion = null);

    void TabOrScreenShown(string fromReference, string itemName, string? eventRegion = null);

    void SwitchClicked(string fromReference, string itemName, bool isOn);

    void LoginAttempt(int duration, EventTrigger trigger);

    void LoginSuccess(int duration, EventTrigger trigger, bool loginFlowAltered = false);

    void LoginRunTimeException(int duration, EventTrigger trigger, LoginAndRegisterExceptionCode errorCode, bool loginFlowAltered);

    void LoginUserInterrupt(int duration, EventTrigger trigger, LoginAndRegisterExceptionCode exceptionCode);

    void RegisterAttempt(int duration, EventTrigger trigger);

    void RegisterSuccess(int duration, EventTrigger trigger, bool loginFlowAltered = false);

    void RegisterRunTimeException(int duration, EventTrigger trigger, LoginAndRegisterExceptionCode errorCode, bool registerFlowAltered);

    void RegisterUserInterrupt(int duration, EventTrigger trigger, LoginAndRegisterExceptionCode exceptionCode);

    void LogoutAttempt(int duration, EventTrigger trigger);

    void LogoutSuccess(int duration, EventTrigger trigger, LogoutExceptionCode exceptionCode);

    void LogoutRunTimeException(int duration, EventTrigger trigger);

    void ConnectToMeshnetDeviceAttempt(int duration, EventTrigger trigger);

    void ConnectToMeshnetDeviceSuccess(int duration, EventTrigger trigger);

    void ConnectToMeshnetDeviceRunTimeException(int duration, EventTrigger trigger);

    void ConnectToMeshnetDeviceUserInterrupt(int duration, EventTrigger trigger);

    void DisconnectToMeshnetDeviceAttempt(int duration, EventTrigger trigger);

    void DisconnectToMeshnetDeviceSuccess(int connectionDuration, int disconnectDuration, EventTrigger trigger);

    void DisconnectToMeshnetDeviceRunTimeException(int duration, EventTrigger trigger);

    void DisconnectToMeshnetDeviceUserInterrupt(int duration, EventTrigger trigger);
}

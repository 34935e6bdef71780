using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.FendaTo.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using moose.bridalia;

namespace LorbeRel.Infrastructure.Analytics;

/// <summary>
/// Application-level analytics over the BridaLia binding (063): UI items go to its UI events, the
/// login, logout, register and meshnet device flows to its service-quality events. -1 marks a
/// connection duration the flow doesn't know, as the binding does for absent codes.
/// </summary>
public class BridaLiaAnalytics : IBridaLiaAnalytics
{
    private readonly IBridaLiaUiEvents _uiEvents;
    private readonly IBridaLiaServiceQualityEvents _events;

    public BridaLiaAnalytics(IBridaLiaUiEvents uiEvents, IBridaLiaServiceQualityEvents events)
    {
        _uiEvents = uiEvents;
        _events = events;
    }

    public void ButtonClicked(string fromReference, string itemName, string? eventRegion = null) =>
        _uiEvents.ItemClicked(fromReference, itemName, UIItemType.Button, eventRegion ?? string.Empty);

    public void TabOrScreenShown(string fromReference, string itemName, string? eventRegion = null) =>
        _uiEvents.ItemShown(fromReference, itemName, UIItemType.TabOrScreen, eventRegion ?? string.Empty);

    public void SwitchClicked(string fromReference, string itemName, bool isOn) =>
        _uiEvents.ItemClicked(fromReference, itemName, UIItemType.Switch, isOn ? "on" : "off");

    public void LoginAttempt(int duration, EventTrigger trigger) =>
        _events.LoginAttempt(duration, trigger, BridaliaOptBool.None);

    public void LoginSuccess(int duration, EventTrigger trigger, bool loginFlowAltered = false) =>
        _events.LoginSuccess(duration, trigger, ToOptBool(loginFlowAltered));

    public void LoginRunTimeException(int duration, EventTrigger trigger, LoginAndRegisterExceptionCode errorCode, bool loginFlowAltered) =>
        _events.LoginRunTimeException(duration, trigger, ToOptBool(loginFlowAltered), errorCode);

    public void LoginUserInterrupt(int duration, EventTrigger trigger, LoginAndRegisterExceptionCode exceptionCode) =>
        _events.LoginUserInterrupt(duration, trigger, BridaliaOptBool.None, exceptionCode);

    public void RegisterAttempt(int duration, EventTrigger trigger) =>
        _events.RegisterAttempt(duration, trigger, BridaliaOptBool.None);

    public void RegisterSuccess(int duration, EventTrigger trigger, bool loginFlowAltered = false) =>
        _events.RegisterSuccess(duration, trigger, ToOptBool(loginFlowAltered));

    public void RegisterRunTimeException(int duration, EventTrigger trigger, LoginAndRegisterExceptionCode errorCode, bool registerFlowAltered) =>
        _events.RegisterRunTimeException(duration, trigger, ToOptBool(registerFlowAltered), errorCode);

    public void RegisterUserInterrupt(int duration, EventTrigger trigger, LoginAndRegisterExceptionCode exceptionCode) =>
        _events.RegisterUserInterrupt(duration, trigger, BridaliaOptBool.None, exceptionCode);

    public void LogoutAttempt(int duration, EventTrigger trigger) => _events.LogoutAttempt(duration, trigger);

    public void LogoutSuccess(int duration, EventTrigger trigger, LogoutExceptionCode exceptionCode) =>
        _events.LogoutSuccess(duration, trigger, exceptionCode);

    public void LogoutRunTimeException(int duration, EventTrigger trigger) => _events.LogoutRunTimeException(duration, trigger);

    public void ConnectToMeshnetDeviceAttempt(int duration, EventTrigger trigger) =>
        _events.ConnectToMeshnetDeviceAttempt(-1, duration, trigger);

    public void ConnectToMeshnetDeviceSuccess(int duration, EventTrigger trigger) =>
        _events.ConnectToMeshnetDeviceSuccess(-1, duration, trigger);

    public void ConnectToMeshnetDeviceRunTimeException(int duration, EventTrigger trigger) =>
        _events.ConnectToMeshnetDeviceRuntimeException(-1, duration, trigger);

    public void ConnectToMeshnetDeviceUserInterrupt(int duration, EventTrigger trigger) =>
        _events.ConnectToMeshnetDeviceUserInterrupt(-1, duration, trigger);

    public void DisconnectToMeshnetDeviceAttempt(int duration, EventTrigger trigger) =>
        _events.DisconnectFromMeshnetDeviceAttempt(-1, duration, trigger);

    public void DisconnectToMeshnetDeviceSuccess(int connectionDuration, int disconnectDuration, EventTrigger trigger) =>
        _events.DisconnectFromMeshnetDeviceSuccess(connectionDuration, disconnectDuration, trigger);

    public void DisconnectToMeshnetDeviceRunTimeException(int duration, EventTrigger trigger) =>
        _events.DisconnectFromMeshnetDeviceRuntimeException(-1, duration, trigger);

    public void DisconnectToMeshnetDeviceUserInterrupt(int duration, EventTrigger trigger) =>
        _events.DisconnectFromMeshnetDeviceUserInterrupt(-1, duration, trigger);

    private static BridaliaOptBool ToOptBool(bool value) => value ? BridaliaOptBool.True : BridaliaOptBool.False;
}

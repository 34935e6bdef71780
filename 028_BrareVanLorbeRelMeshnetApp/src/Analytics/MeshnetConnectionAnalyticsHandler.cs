/*
 * Turns meshnet device connect and disconnect notifications into analytics events. Each Handle
 * overload casts its notification through ValidatedCast, which reports validation problems to
 * developer analytics. It then looks up earlier notifications of the same session in the event
 * store to compute elapsed milliseconds. Connect handlers need a stored attempt notification, and
 * the disconnect cancel and failure handlers need a stored UI disconnect intent; without one they
 * throw NotificationActionNotHandledException. Durations go to the BridaLia analytics service with
 * an EventTrigger: User for attempts, successes and interrupts, and App for runtime failures.
 */
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.LorbeRel.Meshnet.App.Models.Notifications.ConnectToDevice;
using LorbeRel.Application.Services.Notifications;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;
using LorbeRel.Shared;
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.Analytics;

internal class MeshnetConnectionAnalyticsHandler :
    IHandleMessage<MeshnetConnectionToDeviceAttemptNotification>,
    IHandleMessage<MeshnetConnectionToDeviceSuccessNotification>,
    IHandleMessage<MeshnetConnectionToDeviceCancelNotification>,
    IHandleMessage<MeshnetConnectionToDeviceFailureNotification>,
    IHandleMessage<UiDisconnectIntentNotification>,
    IHandleMessage<MeshnetDisconnectToDeviceSuccessNotification>,
    IHandleMessage<MeshnetDisconnectToDeviceCancelNotification>,
    IHandleMessage<MeshnetDisconnectToDeviceFailureNotification>
{
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IEventStoreRepository _eventStoreRepository;

    public MeshnetConnectionAnalyticsHandler(IBridaLiaAnalytics bridaLiaAnalytics, IEventStoreRepository eventStoreRepository, IDeveloperAnalytics developerAnalytics)
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
        _developerAnalytics = developerAnalytics;
        _eventStoreRepository = eventStoreRepository;
    }

    /// <summary>
    /// Reports an attempt using the duration carried by the notification itself; awaiting the
    /// completed task only satisfies the async signature.
    /// </summary>
    public async Task Handle(MeshnetConnectionToDeviceAttemptNotification arg)
    {
        var attemptNotification = arg.ValidatedCast<MeshnetConnectionToDeviceAttemptNotification>(ReportValidationFailure);
        _bridaLiaAnalytics.ConnectToMeshnetDeviceAttempt(attemptNotification.DurationInMilliseconds(), EventTrigger.User);
        await Task.CompletedTask;
    }

    public async Task Handle(MeshnetConnectionToDeviceSuccessNotification arg)
    {
        var connectionSuccessNotification = arg.ValidatedCast<MeshnetConnectionToDeviceSuccessNotification>(ReportValidationFailure);
        // The attempt is looked up by SessionId, so it must have been stored under the same
        // session before the success notification arrives.
        var attemptNotification = await _eventStoreRepository.Get<MeshnetConnectionToDeviceAttemptNotification>(arg.SessionId);
        if (attemptNotification is null)
        {
            throw new NotificationActionNotHandledException();
        }

        // Elapsed time from connection intent to success: intent at 12:00:00.000 and success at
        // 12:00:01.250 give 1250. The null-conditional makes duration null if the cast result is
        // null, and GetValueOrDefault then reports 0.
        int? duration = (connectionSuccessNotification?.Timestamp - attemptNotification.ConnectionIntentTime)?.TotalMilisecondsRounded();
        _bridaLiaAnalytics.ConnectToMeshnetDeviceSuccess(duration.GetValueOrDefault(), EventTrigger.User);
    }

    public async Task Handle(MeshnetConnectionToDeviceFailureNotification arg)
    {
        var connectingFailureNotification = arg.ValidatedCast<MeshnetConnectionToDeviceFailureNotification>(ReportValidationFailure);
        var attemptNotification = await _eventStoreRepository.Get<MeshnetConnectionToDeviceAttemptNotification>(arg.SessionId);
        if (attemptNotification is null)
        {
            throw new NotificationActionNotHandledException();
        }

        int duration = (connectingFailureNotification.Timestamp - attemptNotification.ConnectionIntentTime).TotalMilisecondsRounded();
        // Connection failures are attributed to the app rather than the user.
        _bridaLiaAnalytics.ConnectToMeshnetDeviceRunTimeException(duration, EventTrigger.App);
    }

    public async Task Handle(MeshnetConnectionToDeviceCancelNotification arg)
    {
        var cancelNotification = arg.ValidatedCast<MeshnetConnectionToDeviceCancelNotification>(ReportValidationFailure);
        var attemptNotification = await _eventStoreRepository.Get<MeshnetConnectionToDeviceAttemptNotification>(arg.SessionId);
        var failureNotification = await _eventStoreRepository.Get<MeshnetConnectionToDeviceFailureNotification>(arg.SessionId);

        // A cancel that comes within 10 seconds after a stored failure is ignored as part of that
        // failure: a failure at 10:00:00 with a cancel at 10:00:08 is skipped, while a cancel at
        // 10:00:12 is reported. With no stored failure the lifted comparison is false. This check
        // runs before the attempt check, so a skipped cancel never throws.
        if (failureNotification?.Timestamp.AddSeconds(10) >= cancelNotification.Timestamp)
        {
            return;
        }

        if (attemptNotification is null)
        {
            throw new NotificationActionNotHandledException();
        }

        int duration = (cancelNotification.Timestamp - attemptNotification.ConnectionIntentTime).TotalMilisecondsRounded();
        _bridaLiaAnalytics.ConnectToMeshnetDeviceUserInterrupt(duration, EventTrigger.User);
    }

    public async Task Handle(UiDisconnectIntentNotification arg)
    {
        var disconnectAttemptNotification = arg.ValidatedCast<UiDisconnectIntentNotification>(ReportValidationFailure);
        var connectSuccessNotification = await _eventStoreRepository.Get<MeshnetConnectionToDeviceSuccessNotification>(arg.SessionId);
        var connectedSuccessNotification = await _eventStoreRepository.Get<ConnectedSuccessNotification>(arg.SessionId);

        // Reports only disconnects from a meshnet device connection. It skips when no meshnet
        // success is stored, or when a ConnectedSuccessNotification is newer than that success. A
        // missing ConnectedSuccessNotification compares false and does not cause a skip.
        if (connectSuccessNotification is null ||
            connectedSuccessNotification?.Timestamp > connectSuccessNotification.Timestamp)
        {
            return;
        }

        _bridaLiaAnalytics.DisconnectToMeshnetDeviceAttempt(disconnectAttemptNotification.DurationInMilliseconds(), EventTrigger.User);
    }

    public async Task Handle(MeshnetDisconnectToDeviceSuccessNotification arg)
    {
        var disconnectSuccessNotification = arg.ValidatedCast<MeshnetDisconnectToDeviceSuccessNotification>(ReportValidationFailure);
        Guid sessionId = arg.SessionId;
        // A non-empty ConnectionId replaces the session id used to look up the disconnect intent.
        if (disconnectSuccessNotification.ConnectionId != Guid.Empty)
        {
            sessionId = disconnectSuccessNotification.ConnectionId;
        }

        var disconnectIntentNotification = await _eventStoreRepository.Get<UiDisconnectIntentNotification>(sessionId);
        // TimeValue supplies the connection duration, or 0 when it is absent.
        int connectionDuration = disconnectSuccessNotification.TimeValue.GetValueOrDefault(0);
        // Time from disconnect intent to success; with no stored intent, the success timestamp is
        // subtracted from itself, giving 0.
        int disconnectDuration = (disconnectSuccessNotification.Timestamp - (disconnectIntentNotification?.Timestamp ?? disconnectSuccessNotification.Timestamp)).TotalMilisecondsRounded();
        _bridaLiaAnalytics.DisconnectToMeshnetDeviceSuccess(connectionDuration, disconnectDuration, EventTrigger.User);
    }

    public async Task Handle(MeshnetDisconnectToDeviceCancelNotification arg)
    {
        var disconnectCancelNotification = arg.ValidatedCast<MeshnetDisconnectToDeviceCancelNotification>(ReportValidationFailure);
        var disconnectIntentNotification = await _eventStoreRepository.Get<UiDisconnectIntentNotification>(arg.SessionId);
        // Cancelled and failed disconnects both require a stored disconnect intent for the
        // session.
        if (disconnectIntentNotification is null)
        {
            throw new NotificationActionNotHandledException();
        }

        int duration = (disconnectCancelNotification.Timestamp - (disconnectIntentNotification?.Timestamp ?? disconnectCancelNotification.Timestamp)).TotalMilisecondsRounded();
        _bridaLiaAnalytics.DisconnectToMeshnetDeviceUserInterrupt(duration, EventTrigger.User);
    }

    public async Task Handle(MeshnetDisconnectToDeviceFailureNotification arg)
    {
        var disconnectFailureNotification = arg.ValidatedCast<MeshnetDisconnectToDeviceFailureNotification>(ReportValidationFailure);
        var disconnectIntentNotification = await _eventStoreRepository.Get<UiDisconnectIntentNotification>(arg.SessionId);
        if (disconnectIntentNotification is null)
        {
            throw new NotificationActionNotHandledException();
        }

        int duration = (disconnectFailureNotification.Timestamp - (disconnectIntentNotification?.Timestamp ?? disconnectFailureNotification.Timestamp)).TotalMilisecondsRounded();
        // Disconnect failures are attributed to the app rather than the user.
        _bridaLiaAnalytics.DisconnectToMeshnetDeviceRunTimeException(duration, EventTrigger.App);
    }

    /// <summary>
    /// Callback handed to ValidatedCast; it forwards message and name to developer analytics and
    /// leaves the remaining three parameters null.
    /// </summary>
    private void ReportValidationFailure(string message, string name)
    {
        _developerAnalytics.SendDebuggerExceptionHandlingEvent(message, name, null, null, null);
    }
}

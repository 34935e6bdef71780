/*
 * Contract for logging MQTT errors, with a connection variant that also receives the running count
 * of failed attempts.
 */
using System;

namespace BrareVan.LorbeRel.Security.Mqtt;

internal interface IMqttErrorHandler
{
    void HandleConnectionError(
        Exception exception,
        int numberOfFailedAttempts,
        string message,
        params object[] parameters);

    void HandleError(Exception exception, string message, params object[] parameters);
}

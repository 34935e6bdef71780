/*
 * Carries an unrecognised pipe exception, reusing its message and keeping it as the inner
 * exception.
 */
using System;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Exceptions;

internal sealed class VpnStateHeartbeatEventUnknownException(Exception exception)
    : VpnStateHeartbeatEventException(exception.Message, exception);

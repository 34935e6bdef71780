/*
 * Exception type that carries only a message, with no inner exception.
 */
using System;

namespace LorbeRel.Service.TPLiteDnsRequestTracer.Exceptions;

public sealed class ThreatProtectionLiteDnsLookupException(string message) : Exception(message);

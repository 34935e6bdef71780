using LorbeRel.Core.Errors;

namespace LorbeRel.Service.Contracts.Exceptions;

/// <summary>An error raised by the VPN service itself.</summary>
public class LorbeRelServiceException(string message, Exception? innerException = null) : LorbeRelCoreException(message, innerException);

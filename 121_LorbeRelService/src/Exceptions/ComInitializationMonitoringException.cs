/*
 * Exception that pairs a message with the inner exception that caused it.
 */
namespace LorbeRel.Service.Exceptions;

public class ComInitializationMonitoringException(string message, Exception innerException) : Exception(message, innerException);

namespace Melranex.Logging.Abstractions;

/// <summary>
/// A named logger; messages are templates with {name} holes filled from args in order.
/// </summary>
public interface ILog
{
    void Debug(string message, params object?[] args);
    void Info(string message, params object?[] args);
    void Warn(string message, params object?[] args);
    void Error(string message, params object?[] args);
    void Error(string message, Exception exception, params object?[] args);
    void Error(Exception exception, string message, params object?[] args);
}

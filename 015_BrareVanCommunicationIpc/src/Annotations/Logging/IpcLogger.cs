using System;

namespace BrareVan.Communication.Ipc.Annotations.Logging;

public enum LogLevel
{
    Debug,
    Info,
    Warning,
    Error,
}

/// <summary>
/// The IPC library's log: silent until the host hands it a sink with <see cref="Setup"/>. Messages are built only
/// when their level is logged.
/// </summary>
public class IpcLogger
{
    private static Action<string, LogLevel, Exception?>? _sink;
    private static LogLevel _minimumLevel = LogLevel.Error;

    private readonly string _source;

    private IpcLogger(string source)
    {
        _source = source;
    }

    public static void Setup(Action<string, LogLevel, Exception?> sink, LogLevel minimumLevel)
    {
        _sink = sink;
        _minimumLevel = minimumLevel;
    }

    public static IpcLogger GetLogger(Type type) => new(type.Name);

    public static IpcLogger GetLogger(object source) => GetLogger(source as Type ?? source.GetType());

    public void Debug(Func<string> message) => Log(LogLevel.Debug, message, null);

    public void Info(Func<string> message) => Log(LogLevel.Info, message, null);

    public void Warning(Func<string> message) => Log(LogLevel.Warning, message, null);

    public void Error(Func<string> message, Exception? exception = null) => Log(LogLevel.Error, message, exception);

    public void Error(string message, Exception? exception = null) => Log(LogLevel.Error, () => message, exception);

    private void Log(LogLevel level, Func<string> message, Exception? exception)
    {
        if (_sink != null && level >= _minimumLevel)
        {
            _sink($"[{_source}] {message()}", level, exception);
        }
    }
}

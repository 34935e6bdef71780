namespace BrareVan.Drivers.NDivert.Exceptions;

/// <summary>
/// Win32 error codes the driver calls return, by name, for <see cref="Win32ExceptionParser"/>.
/// </summary>
public static class Win32ParserError
{
    public const int ERROR_SUCCESS = 0;
    public const int ERROR_FILE_NOT_FOUND = 2;
    public const int ERROR_PATH_NOT_FOUND = 3;
    public const int ERROR_ACCESS_DENIED = 5;
    public const int ERROR_SERVICE_MARKED_FOR_DELETE = 1072;
    public const int ERROR_SHUTDOWN_IN_PROGRESS = 1115;
    public const int ERROR_REVISION_MISMATCH = 1306;
    public const int ERROR_BAD_DRIVER = 2001;
}

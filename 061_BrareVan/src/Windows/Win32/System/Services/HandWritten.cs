// Hand-written in place of the Microsoft.Windows.CsWin32 output (generator not served): the service types the SCM calls here use.
namespace Windows.Win32.System.Services;

internal enum ENUM_SERVICE_TYPE : uint
{
    SERVICE_KERNEL_DRIVER = 0x1,
    SERVICE_FILE_SYSTEM_DRIVER = 0x2,
    SERVICE_WIN32_OWN_PROCESS = 0x10,
    SERVICE_WIN32_SHARE_PROCESS = 0x20,
}

internal enum SERVICE_START_TYPE : uint
{
    SERVICE_BOOT_START = 0,
    SERVICE_SYSTEM_START = 1,
    SERVICE_AUTO_START = 2,
    SERVICE_DEMAND_START = 3,
    SERVICE_DISABLED = 4,
}

internal enum SERVICE_ERROR : uint
{
    SERVICE_ERROR_IGNORE = 0,
    SERVICE_ERROR_NORMAL = 1,
    SERVICE_ERROR_SEVERE = 2,
    SERVICE_ERROR_CRITICAL = 3,
}

internal enum SERVICE_STATUS_CURRENT_STATE : uint
{
    SERVICE_STOPPED = 1,
    SERVICE_START_PENDING = 2,
    SERVICE_STOP_PENDING = 3,
    SERVICE_RUNNING = 4,
    SERVICE_CONTINUE_PENDING = 5,
    SERVICE_PAUSE_PENDING = 6,
    SERVICE_PAUSED = 7,
}

internal enum SERVICE_CONTROL : uint
{
    SERVICE_CONTROL_STOP = 1,
}

internal enum ACCESS_OBJECT_FLAGS : uint
{
    SERVICE_QUERY_STATUS = 0x0004,
    SERVICE_ALL_ACCESS = 0xF01FF,
    SC_MANAGER_ALL_ACCESS = 0xF003F,
}

internal struct SERVICE_STATUS
{
    internal ENUM_SERVICE_TYPE dwServiceType;
    internal SERVICE_STATUS_CURRENT_STATE dwCurrentState;
    internal uint dwControlsAccepted;
    internal uint dwWin32ExitCode;
    internal uint dwServiceSpecificExitCode;
    internal uint dwCheckPoint;
    internal uint dwWaitHint;
}

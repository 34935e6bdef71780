using System;

namespace LorbeRel.Service
{
    /// <summary>
    /// Specifies access rights for a <see cref="SafeServiceHandle"/> object.
    /// </summary>
    [Flags]
    public enum ServiceAccessRights
    {
        /// <summary>Required to call the QueryServiceConfig and QueryServiceConfig2 functions to query the service configuration.</summary>
        QueryConfig = 1,
        /// <summary>Required to call the ChangeServiceConfig or ChangeServiceConfig2 function to change the service configuration. Because this grants the caller the right to change the executable file that the system runs, it should be granted only to administrators.</summary>
        ChangeConfig = 2,
        /// <summary>Required to call the QueryServiceStatusEx function to ask the service control manager about the status of the service.</summary>
        QueryStatus = 4,
        /// <summary>Required to call the EnumDependentServices function to enumerate all the services dependent on the service.</summary>
        EnumerateDependants = 8,
        /// <summary>Required to call the StartService function to start the service.</summary>
        Start = 16,
        /// <summary>Required to call the ControlService function to stop the service.</summary>
        Stop = 32,
        /// <summary>Required to call the ControlService function to pause or continue the service.</summary>
        PauseContinue = 64,
        /// <summary>Required to call the ControlService function to ask the service to report its status immediately.</summary>
        Interrogate = 128,
        /// <summary>Required to call the ControlService function to specify a user-defined control code.</summary>
        UserDefinedControl = 256,

        // Extended Access Rights
        /// <summary>Required to call the DeleteService function to delete the service.</summary>
        Delete = 65536,


        // https://msdn.microsoft.com/en-us/library/windows/desktop/ms685980.aspx
        /// <summary>Includes STANDARD_RIGHTS_REQUIRED.</summary>
        StandardRightsRequired = 0xF0000,
        //Standard Access Rights: https://msdn.microsoft.com/en-us/library/windows/desktop/aa379308.aspx
        /// <summary>Includes STANDARD_RIGHTS_REQUIRED in addition to all access rights in this table.</summary>
        AllAccess = StandardRightsRequired | Interrogate | UserDefinedControl |
                            QueryConfig | ChangeConfig | QueryStatus | EnumerateDependants | Start | Stop |
                            PauseContinue | Delete,
    }
}

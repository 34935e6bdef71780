using System;

namespace LorbeRel.Service
{
    /// <summary>
    /// Specifies access rights for a <see cref="SafeServiceManagerHandle(IntPtr, bool)"/> object.
    /// </summary>
    [Flags]
    public enum ScmAccessRights
    {
        /// <summary>Required to connect to the service control manager. See https://msdn.microsoft.com/en-us/library/windows/desktop/ms685150.aspx </summary>
        Connect = 1,
        /// <summary>Required to call the CreateService function to create a service object and add it to the database.</summary>
        CreateService = 2,
        /// <summary>Required to call the EnumServicesStatusEx function to list the services that are in the database.</summary>
        EnumerateService = 4,
        /// <summary>Required to call the LockServiceDatabase function to acquire a lock on the database.</summary>
        Lock = 8,
        /// <summary>Required to call the QueryServiceLockStatus function to retrieve the lock status information for the database.</summary>
        QueryLockStatus = 16,
        /// <summary>Required to call the NotifyBootConfigStatus function.</summary>
        ModifyBootConfig = 32,

        // https://msdn.microsoft.com/en-us/library/windows/desktop/ms685980.aspx
        /// <summary>Includes STANDARD_RIGHTS_REQUIRED.</summary>
        StandardRightsRequired = 0xF0000,
        //Standard Access Rights: https://msdn.microsoft.com/en-us/library/windows/desktop/aa379308.aspx
        /// <summary>Includes STANDARD_RIGHTS_REQUIRED in addition to all access rights in this table with values 0x00000001 through 0x00000020.</summary>
        AllAccess = StandardRightsRequired | Connect |
                            CreateService | EnumerateService | Lock | QueryLockStatus | 
                            ModifyBootConfig
    }
}

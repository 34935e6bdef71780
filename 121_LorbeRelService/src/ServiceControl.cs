namespace LorbeRel.Service
{
    /// <summary>
    /// Indicates what the service should do when handling control requests.
    /// </summary>
    public enum ServiceControl
    {
        /// <summary>
        /// Notifies a service that it should stop.
        /// </summary>
        Stop = 0x00000001,
        /// <summary>
        /// Notifies a service that it should pause.
        /// </summary>
        Pause = 0x00000002,
        /// <summary>
        /// Notifies a paused service that it should resume.
        /// </summary>
        Continue = 0x00000003,
        /// <summary>
        /// Notifies a service that it should report its current status information to the service control manager.
        /// </summary>
        Interrogate = 0x00000004,
        /// <summary>
        /// Notifies a service that the system is shutting down so the service can perform cleanup tasks.
        /// </summary>
        Shutdown = 0x00000005,
        /// <summary>
        /// Notifies a service that its startup parameters have changed.
        /// </summary>
        ParamChange = 0x00000006,
        /// <summary>
        /// Notifies a network service that there is a new component for binding.
        /// </summary>
        NetBindAdd = 0x00000007,
        /// <summary>
        /// Notifies a network service that one of its components has been removed and should be unbound.
        /// </summary>
        NetBindRemove = 0x00000008,
        /// <summary>
        /// Notifies a network service that a disabled component should be re-enabled for binding.
        /// </summary>
        NetBindEnable = 0x00000009,
        /// <summary>
        /// Notifies a network service that one of its components should be disabled.
        /// </summary>
        NetBindDisable = 0x0000000A
    }
}

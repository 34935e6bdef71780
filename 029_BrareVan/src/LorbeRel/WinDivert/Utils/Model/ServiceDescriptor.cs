namespace LorbeRel.WinDivert.Utils.Model
{
    /// <summary>
    /// IsEmpty is true only from the parameterless constructor, meaning no matching service.
    /// StartType and Status hold enum names.
    /// </summary>
    public class ServiceDescriptor
    {
        public bool IsEmpty { get; private set; } = true;

        public ServiceDescriptor()
        {
        }

        public ServiceDescriptor(string serviceName, string startType, string status)
        {
            IsEmpty = false;
            ServiceName = serviceName;
            StartType = startType;
            Status = status;
        }

        public string ServiceName { get; set; }
        public string StartType { get; set; }
        public string Status { get; set; }
    }
}

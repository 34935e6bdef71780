namespace LorbeRel.Service.Security
{
    public partial class Ipv6LeakBlocker
    {
        private void ToggleIPv6InterfaceBindings(bool enable)
        {
            if (enable)
                _networkInterfaces.EnableIPv6();
            else
                _networkInterfaces.DisableIPv6();
        }
    }
}

namespace LorbeRel.Core.Models.Settings;

public class CustomDnsConfig
{
    public bool IsEnabled { get; set; }
}

namespace LorbeRel.Infrastructure.OpenVpnAdapters;

public interface IDcoDriverPathProvider
{
    string DriverInfPath { get; }
}

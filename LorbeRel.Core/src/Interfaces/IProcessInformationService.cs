namespace LorbeRel.Core.Interfaces;

public interface IProcessInformationService
{
    Task<int> GetCurrentProcessCpuUsagePercentage();

    Task<int> GetCurrentProcessPrivateMemoryMB();

    Task<long> GetRamUsageWithCurrentProcess();
}

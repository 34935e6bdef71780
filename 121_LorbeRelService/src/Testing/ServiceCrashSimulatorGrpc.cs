using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes;

namespace LorbeRel.Service.Testing;

public interface IServiceCrashSimulatorGrpc
{
    Task SimulateCrash();
}

/// <summary>
/// Lets a test client crash the service, to check crash reporting and the restart path: the
/// exception is thrown on its own thread, so nothing catches it.
/// </summary>
public class ServiceCrashSimulatorGrpc : IServe<IServiceCrashSimulatorGrpc>, IServiceCrashSimulatorGrpc
{
    public Task SimulateCrash()
    {
        new Thread(() => throw new InvalidOperationException("Simulated service crash")).Start();
        return Task.CompletedTask;
    }
}

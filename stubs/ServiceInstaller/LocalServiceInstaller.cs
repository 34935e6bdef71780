// Stand-in for installing and reconfiguring Windows services (CreateService/ChangeServiceConfig behind
// IServiceInstaller), picked when !OperatingSystem.IsWindows(). It edits the service table of the SCM
// stand-in (stubs/ServiceControl, "name<TAB>command line" a line) and starts services through it.
using LorbeRel.Service.HealthCheck;
using ServiceControl;

namespace ServiceInstaller.StandIn;

public class LocalServiceInstaller : IServiceInstaller
{
    public bool ServiceIsInstalled(string serviceName) => FindLine(ReadLines(), serviceName) >= 0;

    public void Install(string serviceName, string displayName, string fileName, string group, bool startUp)
    {
        if (ServiceIsInstalled(serviceName))
            throw new InvalidOperationException($"Service {serviceName} is already installed.");

        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(LocalServiceController.TablePath))!);
        File.AppendAllLines(LocalServiceController.TablePath, [$"{serviceName}\t{fileName}"]);
        if (startUp)
            StartService(serviceName);
    }

    public void StartService(string serviceName)
    {
        using var controller = ServiceControllers.Open(serviceName);
        controller.Start();
    }

    public bool ChangeServiceFilePath(string serviceName, string filePath)
    {
        var lines = ReadLines();
        var index = FindLine(lines, serviceName);
        if (index < 0)
            return false;

        lines[index] = $"{serviceName}\t{filePath}";
        File.WriteAllLines(LocalServiceController.TablePath, lines);
        return true;
    }

    private static string[] ReadLines() =>
        File.Exists(LocalServiceController.TablePath) ? File.ReadAllLines(LocalServiceController.TablePath) : [];

    private static int FindLine(string[] lines, string serviceName) =>
        Array.FindIndex(lines, line => line.Split('\t', 2) is [var name, _] && name.Trim().Equals(serviceName, StringComparison.OrdinalIgnoreCase));
}

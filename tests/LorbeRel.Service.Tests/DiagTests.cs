using Autofac;
using Autofac.Core;
using BrareVan.Liberation.Configuration;

namespace LorbeRel.Service.Tests;

public class DiagTests
{
    [Test]
    public void Diag()
    {
        var root = Path.Combine(Path.GetTempPath(), $"lr-diag-{Guid.NewGuid():N}");
        Environment.SetEnvironmentVariable(ApplicationPaths.RootEnvironmentVariable, root);
        var container = Program.Compose();
        var scope = container.Resolve<ILifetimeScope>();
        var failures = new List<string>();
        foreach (var reg in scope.ComponentRegistry.Registrations)
        foreach (var service in reg.Services.OfType<TypedService>())
        {
            try { scope.ResolveService(service); }
            catch (Exception e)
            {
                var inner = e; while (inner.InnerException != null) inner = inner.InnerException;
                failures.Add($"{service.ServiceType.FullName}: {inner.GetType().Name}: {inner.Message.Split('\n')[0]} | {inner.Message.Split('\n').Skip(1).FirstOrDefault()}");
            }
        }
        File.WriteAllLines("/tmp/diag121.txt", failures.Distinct());
    }
}

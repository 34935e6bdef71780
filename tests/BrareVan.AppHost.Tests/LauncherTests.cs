using BrareVan.AppHost.Abstract.Configuration;
using BrareVan.AppHost.Configuration;
using BrareVan.AppHost.Core.Abstract.Hosting;
using BrareVan.AppHost.Core.Configuration;
using BrareVan.AppHost.Logging.Abstract;

namespace BrareVan.AppHost.Tests;

public class LauncherTests
{
    private string _root = null!;
    private string _workingDirectory = null!;

    [SetUp]
    public void SetUp()
    {
        _workingDirectory = Environment.CurrentDirectory;
        _root = Directory.CreateTempSubdirectory("apphost").FullName;
    }

    [TearDown]
    public void TearDown()
    {
        Environment.CurrentDirectory = _workingDirectory;
        Directory.Delete(_root, true);
    }

    // No version folder: -10. A version folder without the app: -1. An app not validly signed by the
    // configured signer (here: unsigned): -12.
    [TestCase(null, false, -10)]
    [TestCase("1.2.0", false, -1)]
    [TestCase("1.2.0", true, -12)]
    public async Task LaunchAsync_MapsOutcomeToExitCode(string? version, bool withApp, int expected)
    {
        if (version != null)
        {
            var basePath = Directory.CreateDirectory(Path.Combine(_root, version)).FullName;
            if (withApp)
            {
                File.Copy(typeof(LauncherTests).Assembly.Location, Path.Combine(basePath, "EvriLixApp.dll"));
            }
        }

        var launcher = new Launcher(new RootedFactory(_root));

        Assert.That(await launcher.LaunchAsync([]), Is.EqualTo(expected));
    }

    private sealed class RootedFactory(string root) : IAppHostInstanceFactory
    {
        private readonly AppHostInstanceFactory _factory = new();

        public HostedAppConfiguration ActiveConfiguration => _factory.ActiveConfiguration;

        public IApplicationHost CreateApplicationHost(string rootPath, string applicationAssemblyName, string entryClassName)
            => _factory.CreateApplicationHost(root, applicationAssemblyName, entryClassName);

        public IGenericLoggerProvider GetLoggerFactory() => _factory.GetLoggerFactory();
    }
}

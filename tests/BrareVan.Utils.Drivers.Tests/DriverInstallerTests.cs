using Autofac;
using BrareVan.Liberation.Configuration;
using BrareVan.Utils.Drivers.Extensions.Autofac;
using BrareVan.Utils.Drivers.TapDriver;
using BrareVan.Wrapper.IOCTL;
using BrareVan.Wrapper.IOCTL.Core;

namespace BrareVan.Utils.Drivers.Tests;

public class DriverInstallerTests
{
    private sealed class Sandbox(string dir) : ISandboxAssembliesCacheProvider
    {
        public string EntryAssemblyDirectory() => dir;
        public string ExecutablePath => Path.Combine(dir, "app");
        public string EntryAssemblyVersion() => "1.0";
        public Version EntryAssemblyVersionObject() => new(1, 0);
    }

    private static IContainer Build()
    {
        var builder = new ContainerBuilder();
        builder.AddDriverInstaller();
        return builder.Build();
    }

    [Test]
    public void MissingLwfDriver_IsInstalledThroughNetcfg_AndAFailedInstallIsReported()
    {
        using var container = Build();
        var installer = (StandInDriverInstaller)container.Resolve<IDriverInstaller>();
        var root = Directory.CreateTempSubdirectory().FullName;
        var control = new MelranexLwfControl(new Sandbox(root), installer);

        var missingInf = Assert.Throws<IOCTLException>(control.EnsureMelranexLwfDriverRunning);
        Assert.That(missingInf!.Message, Is.EqualTo("Driver installer could not install Nordlwf"));
        Assert.That(installer.NetcfgRuns, Is.EqualTo(new[] { @"-v -l .\nordlwf.inf -c s -i MelranexLwf" }));

        Directory.CreateDirectory(Path.Combine(root, "Drivers"));
        File.WriteAllText(Path.Combine(root, "Drivers", "nordlwf.inf"), "");
        var notStarted = Assert.Throws<IOCTLException>(control.EnsureMelranexLwfDriverRunning);
        Assert.That(notStarted!.Message, Is.EqualTo("Could not start MelranexLwf service"));
        Assert.That(installer.NetComponents, Does.Contain("MelranexLwf"));
    }

    [Test]
    public void TapCtl_WithoutAValidSignature_IsNeverStarted()
    {
        using var container = Build();
        var marker = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        var tool = Path.Combine(Directory.CreateTempSubdirectory().FullName, "tapctl");
        File.WriteAllText(tool, $"#!/bin/sh\ntouch {marker}\n");
        File.SetUnixFileMode(tool, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);

        var result = container.Resolve<ITapDriverInterfaceManager>().CreateTapInterface(tool);

        Assert.That(result.Success, Is.False);
        Assert.That(result.ErrorOutput, Is.EqualTo("Failed to verify file signature"));
        Assert.That(File.Exists(marker), Is.False);
    }
}

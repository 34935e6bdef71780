
namespace BrareVan.LorbeRel.WinTun.Tests;

public class WinTunDllInstallerTests
{
    [Test]
    public void InstallDll_WritesTheBundledDll_ThatThenReadsAsUpToDate()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var installer = new WinTunDllInstaller();
        Assert.That(installer.IsDllInstalled(dir), Is.EqualTo((false, false)));

        installer.InstallDll(dir);

        Assert.That(File.ReadAllBytes(Path.Combine(dir, "wintun.dll")), Is.Not.Empty);
        Assert.That(installer.IsDllInstalled(dir), Is.EqualTo((true, true)));
        File.WriteAllText(Path.Combine(dir, "wintun.dll"), "older build");
        Assert.That(installer.IsDllInstalled(dir), Is.EqualTo((true, false)));
    }
}

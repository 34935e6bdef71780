using System;
using System.Threading.Tasks;
using System.Timers;
using UpdaterWindowsService.Data;

namespace UpdaterWindowsService.Interfaces.Internals
{
    public interface IInstaller
    {
        /// <summary>Runs the setup after its hash and signature checks; returns the installer's exit code.</summary>
        int Install(string updatesExe, string productName, string expectedSha256, bool isBgUpdate = true, bool closeBgu = false);
    }

    public interface ICertificateVerificator
    {
        bool VerifyFileSignature(string fileName);
    }

    public interface ISetupLauncher
    {
        Task<bool> LaunchSetup(ProductToInstall product);
    }

    public interface IProductInstaller
    {
        Task<bool> Install(ProductToInstall product);
    }

    public interface ITimer
    {
        TimeSpan Interval { get; set; }

        event EventHandler<ElapsedEventArgs>? Elapsed;

        void Start();

        void Stop();
    }
}

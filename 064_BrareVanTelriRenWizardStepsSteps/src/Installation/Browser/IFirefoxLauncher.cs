/*
 * Contract for opening a given path in Firefox asynchronously, reporting success as a boolean.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using BrareVan.Validation;

#pragma warning disable CA1812

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Browser
{
    internal interface IFirefoxLauncher
    {
        Task<bool> OpenUrl(string path);
    }
}

using System.Reflection;

namespace BrareVan.TelriRen.WizardSteps;

/// <summary>
/// Gives registration code a handle on this assembly, for example to scan it for handlers.
/// </summary>
public static class WizardStepsAssembly
{
    public static Assembly Assembly => typeof(WizardStepsAssembly).Assembly;
}

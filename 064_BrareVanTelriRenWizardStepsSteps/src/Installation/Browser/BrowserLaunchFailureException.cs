/*
 * Exception type that FirefoxLauncher wraps its failure messages in for crash reporting.
 */
using System;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Browser;

internal class BrowserLaunchFailureException : Exception
{
    public BrowserLaunchFailureException(string message)
        : base(message)
    {
    }
}

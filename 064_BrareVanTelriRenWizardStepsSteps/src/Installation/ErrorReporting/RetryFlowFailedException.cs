/*
 * Parameterless exception with nothing beyond what Exception itself provides.
 */
using System;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.ErrorReporting
{
    public class RetryFlowFailedException: Exception
    {
        public RetryFlowFailedException()
        {
        }
    }
}

/*
 * Base class for strategies over a group of features, with helpers that decide after a run whether
 * to start or stop a timer.
 */
using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy
{
    internal abstract partial class ThreatProtectionSuperFeatureStrategy : IThreatProtectionStrategy
    {
        public abstract Task<bool> Execute(ExecuteAction value, ThreatProtectionFeatureTrigger callerOrigin);

        /// <summary>
        /// True only on Pause when at least one result succeeded and no timer is running. An empty
        /// array gives false.
        /// </summary>
        protected static bool NeedToStartTimer(ExecuteAction action, bool[] result, bool isTimerRunning)
        {
            if (action == ExecuteAction.Pause && result.Any(success => success))
            {
                return !isTimerRunning;
            }

            return false;
        }


        /// <summary>
        /// Any action other than Pause stops a running timer.
        /// </summary>
        protected static bool NeedToStopTimer(ExecuteAction action, bool isTimerRunning)
        {
            return action != ExecuteAction.Pause && isTimerRunning;
        }
    }
}

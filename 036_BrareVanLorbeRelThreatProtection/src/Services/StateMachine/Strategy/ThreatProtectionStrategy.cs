/*
 * Base class for feature strategies. Subclasses implement Execute and can use three stateless
 * helpers. One checks whether an action is allowed from the current run state, one checks whether
 * the requested state already holds, and one picks the action to apply from the settings.
 */
using System.Threading.Tasks;
using ThreatProtection.Contracts;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy
{
    public abstract class ThreatProtectionStrategy : IThreatProtectionStrategy
    {
        public abstract Task<bool> Execute(ExecuteAction value, ThreatProtectionFeatureTrigger callerOrigin);

        /// <summary>
        /// From Stopped, only Start or StartByUserSettings is allowed. From Running, only Stop or
        /// StartByUserSettings is allowed. Any other state gives false, so Running with Start gives
        /// false.
        /// </summary>
        protected static bool IsValidStateTransition(TpFeatureRunState currentState, ExecuteAction action)
        {
            var result = false;

            result = currentState switch
            {
                TpFeatureRunState.Stopped =>
                    action == ExecuteAction.Start ||
                    action == ExecuteAction.StartByUserSettings
                        ? true
                        : false,
                TpFeatureRunState.Running =>
                    action == ExecuteAction.Stop ||
                    action == ExecuteAction.StartByUserSettings
                        ? true
                        : false,
                _ => false,
            };

            return result;
        }

        /// <summary>
        /// Stopped with any action except Start counts as already changed. Running counts only with
        /// Start, so Running with Stop gives false.
        /// </summary>
        protected bool StateAlreadyChanged(TpFeatureRunState currentState, ExecuteAction action)
        {
            var result = false;

            result = currentState switch
            {
                TpFeatureRunState.Stopped => action != ExecuteAction.Start
                    ? true
                    : false,
                TpFeatureRunState.Running => action == ExecuteAction.Start
                    ? true
                    : false,
                _ => false,
            };

            return result;
        }

        /// <summary>
        /// Stop or Pause, or value false, always yields Stop. Otherwise the main setting decides,
        /// so Start with value true and the main setting false yields Stop.
        /// </summary>
        protected ExecuteAction LoadFromSettingsIfNeeded(ExecuteAction action, bool isMainTpSettingEnabled, bool value)
        {
            var isStopOrPauseAction = action == ExecuteAction.Stop || action == ExecuteAction.Pause;

            if (isStopOrPauseAction || !value)
            {
                return ExecuteAction.Stop;
            }

            var shouldContinue = isMainTpSettingEnabled;

            return shouldContinue ? ExecuteAction.Start : ExecuteAction.Stop;
        }
    }
}

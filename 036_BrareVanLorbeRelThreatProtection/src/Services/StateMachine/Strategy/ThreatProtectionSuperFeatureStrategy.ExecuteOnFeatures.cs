using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy
{
    internal abstract partial class ThreatProtectionSuperFeatureStrategy
    {
        /// <summary>
        /// A group action runs on each of its features: starting follows each feature's own
        /// setting, pausing stops them, and a successful pause starts the group's timer while any
        /// other action ends it.
        /// </summary>
        protected static async Task<bool> ExecuteOnFeatures(ExecuteAction action, ThreatProtectionFeatureTrigger callerOrigin,
            (bool IsRunning, System.Action Start, System.Action Stop) timer, params IThreatProtectionStrategy[] features)
        {
            var featureAction = action switch
            {
                ExecuteAction.Pause or ExecuteAction.Stop => ExecuteAction.Stop,
                _ => ExecuteAction.StartByUserSettings,
            };
            var results = await Task.WhenAll(features.Select(feature => feature.Execute(featureAction, callerOrigin))).ConfigureAwait(false);

            if (NeedToStartTimer(action, results, timer.IsRunning))
            {
                timer.Start();
            }
            else if (NeedToStopTimer(action, timer.IsRunning))
            {
                timer.Stop();
            }

            return results.All(success => success);
        }
    }
}

using BrareVan.Liberation.Network.FirewallV2.Models;

namespace BrareVan.Liberation.Network.FirewallV2.Interfaces
{
    /// <summary>
    /// Applies WFP rule settings either per session or persistently, with interfaces named or
    /// identified by id.
    /// </summary>
    public interface IWfpRulesManager
    {
        void Initialize();

        /// <summary>
        /// Applies session WFP ruleSettings.
        /// Possible to apply networks and executables at the same time.
        /// </summary>
        void Apply(RuleSettingsWithNamedInterfaces ruleSettings);

        /// <summary>
        /// Applies session WFP ruleSettings.
        /// Possible to apply networks and executables at the same time.
        /// </summary>
        void Apply(RuleSettingsWithIdInterfaces ruleSettings);

        /// <summary>
        /// Applies persistent WFP ruleSettings.
        /// Possible to apply networks and executables at the same time.
        /// </summary>
        void ApplyPersistent(RuleSettingsWithNamedInterfaces ruleSettings);

        /// <summary>
        /// Applies persistent WFP ruleSettings.
        /// Possible to apply networks and executables at the same time.
        /// </summary>
        void ApplyPersistent(RuleSettingsWithIdInterfaces ruleSettings);

        /// <summary>
        /// Turns off the rules that were applied; use Unregister only after every WFP object the
        /// app created is gone.
        /// </summary>
        void Disable();

        /// <summary>
        /// Only safe to call this method when you are sure the session and all WFP objects that the app has created are destroyed.
        /// If available, best-used session-scoped WFP objects.
        /// </summary>
        void Unregister();
    }
}

using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding
{

    /// <summary>
    /// A feature preference marked with this interface exposes the possibility
    /// to commit the changes on onboarding accept.
    /// </summary>
    public interface IAcceptAware
    {
        /// <summary>
        /// Called when onboarding is accepted to commit this feature's preference changes.
        /// </summary>
        public Task ApplyFeaturePreferences();
    }
}

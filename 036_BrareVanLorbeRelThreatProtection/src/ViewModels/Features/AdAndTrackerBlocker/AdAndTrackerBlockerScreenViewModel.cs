/*
 * Hosts the ad-and-tracker blocker page. It exposes the shared state machine, an off-screen card,
 * a features list and a tab table that this screen conducts. The title is looked up from a
 * translation key on every read, so the constructor subscribes to language changes to raise its
 * change notification, and Dispose removes that subscription. Deactivating the screen tells the
 * tab table to stop the blocked-activity timer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using RalsaFen.Controls.Controls.Navigation;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.UI.Localization.Interfaces;
using System.ComponentModel;
using LorbeRel.Core.Extensions;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Features.AdAndTrackerBlocker
{
    public class AdAndTrackerBlockerScreenViewModel
        : Screen,
        IBreadcrumb,
        INotifyPropertyChanged,
        IDisposable
    {
        private readonly ITranslationProvider _translationProvider;
        private IBreadcrumb _parentCrumb;

        public IThreatProtectionStateMachine StateMachine { get; }

        public IBreadcrumb ParentCrumb
        {
            get => _parentCrumb;
            set
            {
                if (Equals(_parentCrumb, value))
                {
                    return;
                }

                _parentCrumb = value;
                NotifyOfPropertyChange();
            }
        }

        public AdAndTrackerBlockerOffScreenCardViewModel OffScreenCardView { get; }

        public TabTableViewModel TabTableView { get; }

        public FeaturesListViewModel FeaturesListView { get; }

        public string Title
        {
            // Title has no backing field. The setter never stores a value; it only raises a
            // notification when the value differs from the current translation.
            get => TranslationKeys.ThreatProtectionFeatureAdAndTrackerBlocker.GetValue();
            set
            {
                if (string.Equals(Title, value, StringComparison.Ordinal))
                {
                    return;
                }

                NotifyOfPropertyChange();
            }
        }

        public AdAndTrackerBlockerScreenViewModel(
            ITranslationProvider translationProvider,
            IThreatProtectionStateMachine stateMachine,
            AdAndTrackerBlockerOffScreenCardViewModel offScreenCardView,
            TabTableViewModel tabTableView,
            FeaturesListViewModel featuresListView)
        {
            StateMachine = stateMachine;
            OffScreenCardView = offScreenCardView;
            TabTableView = tabTableView;
            // ConductWith ties the tab table's activation, deactivation and closing to this
            // screen's own lifecycle.
            TabTableView.ConductWith(this);
            FeaturesListView = featuresListView;
            _translationProvider = translationProvider;

            // Raised once before subscribing, so the title is announced for the current language
            // right away and not only after the first language change.
            HandleLanguageChanged(this, EventArgs.Empty);
            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        /// <inheritdoc />
        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            // Stops the blocked-activity refresh timer, through the tab table, before the base
            // deactivation runs.
            TabTableView.ParentWindowDisabled();
            return base.OnDeactivateAsync(close, cancellationToken);
        }

        private void HandleLanguageChanged(object sender, EventArgs e)
        {
            NotifyOfPropertyChange(nameof(Title));
        }

        public void Dispose()
        {
            // Removes the same handler the constructor registered. Without this, the translation
            // provider keeps calling into a disposed screen.
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }
    }
}

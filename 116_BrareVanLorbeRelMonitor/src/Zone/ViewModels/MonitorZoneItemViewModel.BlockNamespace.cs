/*
 * Wraps one view and its data context as a Caliburn Screen so that a conductor can drive it
 * through its lifecycle. Initialization binds the pair through ViewWithDataContext, then adopts
 * the data context's availability state and initialize hook when the data context implements them.
 * Activation and deactivation forward to the data context's Caliburn interface first and its aware
 * interface second. Each step is logged with an id taken from the data context's or the view's
 * type name, and disposal releases the locators behind the pair.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Monitor.Zone.Resolvers;
using BrareVan.LorbeRel.Monitor.Zone.ViewModels.DefaultStates;

namespace BrareVan.LorbeRel.Monitor.Zone.ViewModels
{
    internal partial class MonitorZoneItemViewModel : Screen, IDisposable
    {
        private readonly ViewWithDataContext _viewWithDataContext;
        private readonly ILogger<MonitorZoneItemViewModel> _logger;

        private IAvailabilityState _availability;

        public MonitorZoneItemViewModel(ViewWithDataContext viewWithDataContext, ILogger<MonitorZoneItemViewModel> logger)
        {
            _viewWithDataContext = viewWithDataContext;
            _logger = logger;

            // The item counts as available until a data context supplies its own state.
            _availability = DefaultAvailability.Instance;
        }

        /// <summary>
        /// Reading this creates the data context if it does not exist yet. For example, a data
        /// context of type FooViewModel gives "FooViewModel"; with a null data context the view's
        /// type name is used, and if both are null the id is null.
        /// </summary>
        private string Id => _viewWithDataContext.DataContext?.GetType().Name ?? View?.GetType().Name;

        public FrameworkElement View => _viewWithDataContext.View;

        public IAvailabilityState Availability
        {
            get => _availability;
            private set
            {
                // This uses object.Equals, so assigning the current state again raises no change
                // notification.
                if (Equals(_availability, value))
                {
                    return;
                }
                _availability = value;
                NotifyOfPropertyChange(nameof(Availability));
            }
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // This runs first so the view is bound before the data context's hooks run; unlike
            // activation, exceptions here are not caught.
            _viewWithDataContext.Initialize();

            if (_viewWithDataContext.DataContext is IAvailabilityState availabilityState)
            {
                Availability = availabilityState;
            }

            if (_viewWithDataContext.DataContext is IInitializeAware initializeAware)
            {
                await initializeAware.OnInitialize(cancellationToken);
            }

            LogInitialized(Id);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            LogActivatingId(Id);

            // Failures are logged and swallowed so they do not reach the conductor; if
            // ActivateAsync throws, OnActivate is skipped.
            try
            {
                if (_viewWithDataContext.DataContext is IActivate activate)
                {
                    await activate.ActivateAsync(cancellationToken);
                }

                if (_viewWithDataContext.DataContext is IActivateAware activateAware)
                {
                    await activateAware.OnActivate(cancellationToken);
                }
            }
            catch (Exception ex)
            {
                LogErrorWhileActivatingItem(ex, Id);
            }
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            LogDeactivatingId(Id);

            try
            {
                if (_viewWithDataContext.DataContext is IDeactivate deactivate)
                {
                    await deactivate.DeactivateAsync(close, cancellationToken);
                }

                // Only DeactivateAsync receives the close flag; OnDeactivate gets just the token.
                if (_viewWithDataContext.DataContext is IDeactivateAware deactivateAware)
                {
                    await deactivateAware.OnDeactivate(cancellationToken);
                }
            }
            catch (Exception ex)
            {
                LogErrorWhileDeactivatingItem(ex, Id);
            }
        }

        public void Dispose()
        {
            _viewWithDataContext.Dispose();
        }

        /// <summary>
        /// The LoggerMessage source generator produces these method bodies, writing through the
        /// class's ILogger field.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Debug, Message = "Initialized '{id}'")]
        partial void LogInitialized(string id);

        [LoggerMessage(Level = LogLevel.Debug, Message = "Activating '{id}'")]
        partial void LogActivatingId(string id);

        [LoggerMessage(Level = LogLevel.Debug, Message = "Deactivating '{id}'")]
        partial void LogDeactivatingId(string id);

        [LoggerMessage(Level = LogLevel.Error, Message = "Error while activating '{item}'")]
        partial void LogErrorWhileActivatingItem(Exception exception, string item);

        [LoggerMessage(Level = LogLevel.Error, Message = "Error while deactivating '{item}'")]
        partial void LogErrorWhileDeactivatingItem(Exception exception, string item);
    }
}

/*
 * Pairs a view with a data context, creating each lazily from an injected locator, and binds them
 * through Caliburn's ViewModelBinder when Initialize runs. The class owns both locators and
 * disposes them together.
 */
using System;
using System.Windows;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Monitor.Zone.Resolvers
{
    internal class ViewWithDataContext : IDisposable
    {
        private readonly IInstanceLocator<FrameworkElement> _viewAccessor;
        private readonly IInstanceLocator<object> _dataContextAccessor;

        private FrameworkElement _view;
        private object _dataContext;

        public ViewWithDataContext(IInstanceLocator<FrameworkElement> viewAccessor,
            IInstanceLocator<object> dataContextAccessor)
        {
            _viewAccessor = viewAccessor;
            _dataContextAccessor = dataContextAccessor;
        }

        public FrameworkElement View
        {
            get
            {
                // ??= caches only non-null results, so a locator that yields null, such as
                // EmptyInstanceLocator, is asked again on every read.
                _view ??= _viewAccessor.GetInstance();

                return _view;
            }
        }

        public object DataContext
        {
            get
            {
                _dataContext ??= _dataContextAccessor.GetInstance();

                return _dataContext;
            }
        }

        public bool IsInitialized { get; private set; }

        public void Initialize()
        {
            var view = View;
            var dataContext = DataContext;
            // With a null data context the view stays unbound, yet IsInitialized still becomes
            // true.
            if (dataContext != null)
            {
                ViewModelBinder.Bind(dataContext, view, null);
            }

            IsInitialized = true;
        }

        public void Dispose()
        {
            _viewAccessor.Dispose();
            _dataContextAccessor.Dispose();
        }
    }
}

/*
 * Creates a view and its data context lazily on the first read of View or DataContext, once and
 * under a lock. When a data context exists, Caliburn.Micro binds it to the view.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using System;
using System.Windows;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Shell.Settings.Zone
{
	internal class ViewViewModel : IDisposable
	{
		private readonly object _lock;
		private readonly IInstanceLocator<FrameworkElement> _viewLocator;
		private readonly IInstanceLocator<object> _dataContextLocator;
		private FrameworkElement? _view;
		private object? _dataContext;
		private bool _initialized;

		public FrameworkElement View
		{
			get
			{
				EnsureInitialized();
				return _view!;
			}
		}

		public object DataContext
		{
			get
			{
				EnsureInitialized();
				// With no data context, a new object is returned on each read.
				return _dataContext ?? new object();
			}
		}

		public ViewViewModel(
			IInstanceLocator<FrameworkElement> viewLocator,
			IInstanceLocator<object> dataContextLocator)
		{
			_lock = new object();
			_viewLocator = viewLocator;
			_dataContextLocator = dataContextLocator;
		}

		private void EnsureInitialized()
		{
			if (_initialized)
			{
				return;
			}

			lock (_lock)
			{
				// Checked again inside the lock so that concurrent first reads create the
				// instances only once.
				if (_initialized)
				{
					return;
				}

				_view = _viewLocator.GetInstance();
				_dataContext = _dataContextLocator.GetInstance();

				if (_dataContext != null)
				{
					ViewModelBinder.Bind(_dataContext, _view, null);
				}

				_initialized = true;
			}
		}

		public void Dispose()
		{
			// Releases the locators; the created view and data context are not touched here.
			_viewLocator.Dispose();
			_dataContextLocator.Dispose();
		}
	}
}

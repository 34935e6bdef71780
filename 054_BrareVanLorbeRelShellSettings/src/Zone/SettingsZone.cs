/*
 * Builds the settings zone's list of group containers from ordered group registrations. Initialize
 * opens a service scope and walks the ordered groups inside it. It turns each group into a menu
 * item, item and inner item view models and an optional set of sections, then publishes the
 * collected containers through Items. A group that throws while being built is logged and left
 * out, and the remaining groups still load. Each view is resolved lazily through instance locators
 * wrapped in ViewViewModel, and Dispose releases the containers published through Items.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;
using BrareVan.LorbeRel.Shell.Settings.Configuration;
using BrareVan.LorbeRel.Shell.Settings.Zone.Order;
using BrareVan.LorbeRel.Shell.Settings.ViewModels;
using BrareVan.UI.Commands;
using System;
using System.Collections.Generic;
using BrareVan.FendaTo.BridaLia.Interfaces;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace BrareVan.LorbeRel.Shell.Settings.Zone
{
	internal partial class SettingsZone : ISettingsZone
	{
		public const string ZoneId = "Settings";
		private readonly IAppServiceProvider _appServiceProvider;
		private readonly INavigator _navigator;
		private readonly IBridaLiaUiEvents _analytics;
		private readonly ICommandFactory _commandFactory;
		private readonly ILoggerFactory _loggerFactory;
		private readonly ILogger _logger;
		private readonly ZoneConfiguration _zoneConfig;
		private readonly IConfiguration _configuration;
		/// <summary>
		/// Filled one group at a time, and exposed through Items only after Initialize has walked
		/// every group.
		/// </summary>
		private readonly List<GroupContainerViewModel> _items;

		public IReadOnlyCollection<GroupContainerViewModel> Items { get; private set; }

		public SettingsZone(
			IAppServiceProvider appServiceProvider,
			IOptions<ZoneConfiguration> zoneConfig,
			IConfiguration configuration,
			INavigator navigator,
			IBridaLiaUiEvents analytics,
			ICommandFactory commandFactory,
			ILoggerFactory loggerFactory)
		{
			_appServiceProvider = appServiceProvider;
			_navigator = navigator;
			_analytics = analytics;
			_commandFactory = commandFactory;
			_loggerFactory = loggerFactory;
			_logger = loggerFactory.CreateLogger<SettingsZone>();
			_zoneConfig = zoneConfig.Value;
			_configuration = configuration;

			_items = new List<GroupContainerViewModel>();
			// Until Initialize runs, Items is empty, so calling Dispose before Initialize does
			// nothing.
			Items = Array.Empty<GroupContainerViewModel>();
		}

		public void Initialize()
		{
			// The scope is disposed when Initialize returns, so it only serves the group ordering;
			// the view locators below are created from the root provider.
			using var scope = _appServiceProvider.CreateScope();
			var orderedGroups = new OrderedGroups(scope, _zoneConfig, _configuration);

			foreach (OrderedGroup orderedGroup in orderedGroups)
			{
				InitializeGroup(orderedGroup);
			}

			// Wraps the list rather than copying it, so Items reflects the list as it stands.
			Items = new ReadOnlyCollection<GroupContainerViewModel>(_items);
		}

		private void InitializeGroup(OrderedGroup group)
		{
			// An exception from building one group is logged and swallowed so the remaining groups
			// still initialize.
			try
			{
				LogInitializingGroup(group.Id);
				InitializeGroupInternal(group);
				LogFinishedGroupInitialization(group.Id);
			}
			catch (Exception exception)
			{
				LogErrorWhileInitializingGroup(exception, group.Id);
			}
		}

		private void InitializeGroupInternal(OrderedGroup group)
		{
			var registration = group.Registration;
			// Groups without an icon fall back to the generic settings icon.
			var menuItem = new MenuItemViewModel
			{
				Title = registration.MenuTitle,
				Icon = registration.Icon != null
					? registration.Icon
					: RalsaFen.Controls.Controls.Icons.IconTypes.Settings,
			};

			var groupSections = group.Sections
				.Select(section => new ItemSectionViewModel(
					isCard: section.IsCard,
					items: section.Items
						.Select(item => CreateItemViewModel(item, registration))
						.ToArray(),
					placement: section.Placement))
				.ToArray();

			// With sections, the flat item list joins the section items, so sections of 2 and 3
			// items give 5; without sections, each group item gets its own view model. Sections
			// and Items then share the same instances.
			var groupItems = groupSections.Length == 0
				? group.Items
					.Select(item => CreateItemViewModel(item, registration))
					.ToArray()
				: groupSections
					.SelectMany(section => section.Items)
					.ToArray();

			// Inner items always come from group.Items, whether or not sections exist; ToArray
			// runs the lazy iterator here, so its failures fall inside the caller's try.
			var innerItems = group.Items
				.SelectMany(groupItem => CreateInnerItemViewModels(groupItem, registration))
				.ToArray();

			var groupItem = new GroupViewModel(groupItems, innerItems)
			{
				Title = registration.ExtendedTitle,
				SubTitle = registration.SubTitle,
				Sections = groupSections,
			};

			var groupViewModel = new GroupContainerViewModel(
				group.Id,
				menuItem,
				groupItem,
				_analytics,
				_loggerFactory.CreateLogger<GroupContainerViewModel>())
			{
				AutomationId = registration.AutomationId,
				UserJourneyEvent = registration.UserJourneyEvent,
				Analytics = registration.Analytics,
				Segment = new NavigationSegment(registration.NavigationUri.AsSpan())
			};

			// Added last, so a group that throws earlier adds nothing to the list.
			_items.Add(groupViewModel);
		}

		private ItemViewModel CreateItemViewModel(SettingsItemRegistration groupItem, SettingsGroupRegistration parentGroup)
		{
			// The path is the group's URI plus the inner item's id: 'settings/general' and
			// 'advanced' give 'settings/general/advanced', and with no inner item the path ends in
			// a bare slash.
			var navigationUri = $"{parentGroup.NavigationUri}/{groupItem.Inner?.Id}";
			var viewViewModel = CreateViewViewModel(groupItem.Id, groupItem.ViewType, groupItem.ViewModelType);
			// Copies the item's analytics and falls back to the group's on-show reference when the
			// item has no form reference.
			var itemAnalytics = groupItem.Analytics with
			{
				FormReference = groupItem.Analytics.FormReference ?? parentGroup.Analytics.OnShow
			};

			return new ItemViewModel(viewViewModel, navigationUri, _commandFactory, _navigator, _analytics, itemAnalytics)
			{
				HasInnerItem = groupItem.Inner != null
			};
		}

		private IEnumerable<InnerItemViewModel> CreateInnerItemViewModels(SettingsItemRegistration groupItem, SettingsGroupRegistration parentGroup)
		{
			var navigationUri = parentGroup.NavigationUri;
			var parentTitle = parentGroup.MenuTitle;
			var formReference = parentGroup.Analytics.OnShow;

			// Walks the chain of nested inner registrations one level at a time until Inner is
			// null.
			for (var innerItemRegistration = groupItem.Inner; innerItemRegistration != null; innerItemRegistration = innerItemRegistration.Inner)
			{
				// The outer item's id is passed only for logging.
				var innerViewViewModel = CreateViewViewModel(groupItem.Id, innerItemRegistration.ViewType, innerItemRegistration.ViewModelType);
				var innerItemAnalytics = innerItemRegistration.Analytics with
				{
					OnShowFromReference = innerItemRegistration.Analytics.OnShowFromReference ?? formReference
				};

				// Each level navigates from its parent's path and takes its own id as its segment.
				yield return new InnerItemViewModel(innerViewViewModel, _analytics, innerItemAnalytics, navigationUri, _commandFactory, _navigator)
				{
					Segment = (NavigationSegment)innerItemRegistration.Id,
					Title = innerItemRegistration.Title,
					Subtitle = innerItemRegistration.Subtitle,
					ParentTitle = parentTitle
				};

				// Advances the path, parent title and fallback reference for the next level. With
				// group URI 'settings/general' and chain A then B, A gets 'settings/general' with
				// the group's menu title as parent. B gets 'settings/general/A' with A's title and
				// A's on-show reference.
				navigationUri = $"{navigationUri}/{innerItemRegistration.Id}";
				parentTitle = innerItemRegistration.Title;
				formReference = innerItemRegistration.Analytics.OnShow;
			}
		}

		private ViewViewModel CreateViewViewModel(string id, Type viewType, Type? viewModelType)
		{
			LogInitializingGroupItemId(id);

			// Locators are created now, but instances are resolved only when the ViewViewModel is
			// first read.
			var viewLocator = _appServiceProvider.CreateInstanceLocator<FrameworkElement>(viewType);
			// Without a view model type, the empty locator yields null, so no binding happens and
			// DataContext returns a placeholder object.
			var dataContextLocator = viewModelType == null
				? EmptyInstanceLocator.Instance
				: _appServiceProvider.CreateInstanceLocator<object>(viewModelType);

			if (viewModelType == null)
			{
				LogItemIdRegisteredWithoutSpecifyingAViewModel(id);
			}

			return new ViewViewModel(viewLocator, dataContextLocator);
		}

		[LoggerMessage(LogLevel.Debug, "Initializing group '{id}'")]
		private partial void LogInitializingGroup(string id);

		[LoggerMessage(LogLevel.Debug, "Finished group '{id}' initialization")]
		private partial void LogFinishedGroupInitialization(string id);

		[LoggerMessage(LogLevel.Error, "Error while trying to initialize group '{id}'")]
		private partial void LogErrorWhileInitializingGroup(Exception e, string id);

		[LoggerMessage(LogLevel.Debug, "Initializing group item '{id}'")]
		private partial void LogInitializingGroupItemId(string id);

		[LoggerMessage(LogLevel.Warning, "Item '{id}' registered without specifying a view model")]
		private partial void LogItemIdRegisteredWithoutSpecifyingAViewModel(string id);

		public void Dispose()
		{
			// Disposes only the containers published through Items.
			foreach (var groupViewModel in Items)
			{
				groupViewModel.Dispose();
			}
		}
	}
}

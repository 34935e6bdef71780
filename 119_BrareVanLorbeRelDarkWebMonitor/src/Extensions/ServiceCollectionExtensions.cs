/*
 * Registers the dark web monitor with the service collection: a deep-link handler under two link
 * names, a main-zone tab with its view model, automation ID and navigation URI, and a dashboard
 * security-suite card with its view model. The tab and the card share one availability callback,
 * which reads feature configuration from the service provider when invoked.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.DarkWebMonitor.DeepLinks;
using BrareVan.LorbeRel.DarkWebMonitor.ViewModels;
using BrareVan.LorbeRel.DarkWebMonitor.ViewModels.ProductHub;
using BrareVan.LorbeRel.DarkWebMonitor.Views;
using BrareVan.LorbeRel.DarkWebMonitor.Views.ProductHub;
using BrareVan.LorbeRel.Products.Dashboard.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Main.Extensions;

namespace BrareVan.LorbeRel.DarkWebMonitor.Extensions;

public static class ServiceCollectionExtensions
{
	public static IServiceCollection AddDarkWebMonitor(this IServiceCollection services)
	{
		return services
			.AddDeepLink<OpenMonitorTabDeepLinkActionHandler>(new[] { "breachscannersettings", "dark_web_monitor" })
			.AddToMainZone<HostView>(
				"dwm",
				registration => registration
					.WithUserJourneyEvent("DarkWebMonitorTabClicked")
					.WithViewModel<HostViewModel>()
					.WithAutomationId("DarkWebMonitorMenuItem")
					.WithNavigationUri("darkWebMonitor")
					.WithAvailability(IsMonitorPillarDisabled))
			.AddToDashboardSecuritySuite<DwmSecuritySuiteCardView>(
				2,
				registration => registration
					.WithViewModel<DwmDashboardSecuritySuiteCardViewModel>()
					.WithAvailability(IsMonitorPillarDisabled));
	}

	/// <summary>
	/// Resolves IOptionsMonitor on each call, so CurrentValue reflects configuration changes at
	/// runtime, and GetRequiredService throws if the options are not registered. The result is true
	/// exactly when IsMonitorPillarEnabled is false.
	/// </summary>
	private static bool IsMonitorPillarDisabled(IServiceProvider serviceProvider) =>
		!serviceProvider.GetRequiredService<IOptionsMonitor<global::LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig>>().CurrentValue.IsMonitorPillarEnabled;
}

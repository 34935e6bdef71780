/*
 * Registers the security UI with the dependency container. It adds the title bar account button
 * and a transient consent navigation target. It also adds two settings groups with their items and
 * places the credit card expiration banner on the dashboard. The account button view model is a
 * singleton that also serves as IAccountIconState, so alert flags pushed through that interface
 * reach the same title bar button. The same expiration view is used in settings with the base view
 * model and on the dashboard with the dashboard subclass.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using RalsaFen.Controls.Controls.Icons;
using BrareVan.LorbeRel.Security.Contracts.SearchBar;
using BrareVan.LorbeRel.Security.UI.Account.ViewModels;
using BrareVan.LorbeRel.Security.UI.Account.Views;
using BrareVan.LorbeRel.Security.UI.DataConsent.ViewModels;
using BrareVan.LorbeRel.Security.UI.Expiration.ViewModels;
using BrareVan.LorbeRel.Security.UI.Expiration.Views;
using BrareVan.LorbeRel.Security.UI.ReferAFriend.ViewModels;
using BrareVan.LorbeRel.Security.UI.ReferAFriend.Views;
using BrareVan.LorbeRel.Security.UI.SearchBar;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard.Configuration;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Registration;
using BrareVan.LorbeRel.Shell.Abstractions.Settings.Configuration;
using BrareVan.LorbeRel.Shell.Abstractions.Settings.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.TitleBar.Extensions;
using LorbeRel.Resources;
namespace BrareVan.LorbeRel.Security.UI.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddSecurityUi(this IServiceCollection services)
    {
        return services
            .AddSingleton<AccountButtonViewModel>()
            .AddSingleton<IAccountIconState>(provider => provider.GetRequiredService<AccountButtonViewModel>())
            .AddTitleBarButtonRight<AccountButtonViewModel>()
            .AddTransientNavigationTarget<ConsentScreenViewModel>("Consent")
            .AddAccountSettings()
            .AddReferAFriendSettings()
            .AddCreditCardExpirationAlert();
    }

    private static IServiceCollection AddAccountSettings(this IServiceCollection services)
    {
        return services
            .AddSettingsGroup("account", registration => registration
                .WithIcon(IconTypes.MyAccount)
                .WithAutomationId("MyAccountSettings")
                .WithUserJourneyEvent("AccountSettingsSelected")
                .WithAnalytics(new GroupAnalytics { OnShow = "account" })
                .WithTitle(TranslationKeys.Settings_Account))
            .AddSettingsItem<CreditCardExpirationView, CreditCardExpirationViewModel>("credit_card_expiration")
            .AddSettingsItem<BillingAlertView, BillingAlertViewModel>("billing_alert")
            .AddSettingsItem<SubscriptionBannerView, SubscriptionBannerViewModel>("subscription_banner")
            .AddSettingsItem<SubscriptionActionView, SubscriptionActionViewModel>("subscription")
            .AddSettingsItem<UserActionView, UserActionViewModel>("changePass")
            .AddSettingsItem<MfaView, MfaViewModel>("mfa")
            .AddSettingsItem<CrossSellVpnApplicationView, CrossSellVpnApplicationViewModel>("cross_sell");
    }

    private static IServiceCollection AddReferAFriendSettings(this IServiceCollection services)
    {
        return services.AddSettingsGroup("refer_a_friend", registration => registration
                .WithIcon(IconTypes.ReferAFriend)
                .WithAutomationId("ReferAFriendSettings")
                .WithUserJourneyEvent("ReferAFriendSelected")
                .WithMenuTitle(TranslationKeys.Common_ReferAFriend))
            .AddSettingsItem<ReferAFriendView, ReferAFriendViewModel>("refer");
    }

    private static IServiceCollection AddCreditCardExpirationAlert(this IServiceCollection services)
    {
        // Transient, so every resolution creates a new view instance.
        return services.AddTransient<CreditCardExpirationView>()
            .AddToDashboard<CreditCardExpirationView, DashboardCreditCardExpirationViewModel>(
                "credit_card_expiration",
                (Action<DashboardItemRegistration>?)null);
    }
}

/*
 * Registers the security UI's consent, privacy, MFA, billing, membership, referral and
 * user-session types with an Autofac container builder. Types marked SingleInstance are shared as
 * one instance per container, and the rest get a new instance on every resolve. Each type is found
 * only through the services its registration names: AsImplementedInterfaces exposes its
 * interfaces, AsSelf its concrete class, and a bare RegisterType only the class itself.
 */
using BrareVan.LorbeRel.Security.Contracts.Interfaces;
using BrareVan.LorbeRel.Security.UI.Account.ViewModels;
using BrareVan.LorbeRel.Security.UI.BillingInformation;
using MfaService = BrareVan.LorbeRel.Security.UI.MFA.MfaService;
using MfaUrlProvider = BrareVan.LorbeRel.Security.UI.MFA.MfaUrlProvider;
using BrareVan.LorbeRel.Security.UI.DataConsent;
using BrareVan.LorbeRel.Security.UI.DataConsent.Services;
using BrareVan.LorbeRel.Security.UI.DataConsent.State;
using BrareVan.LorbeRel.Security.UI.DataConsent.ViewModels;
using BrareVan.LorbeRel.Security.UI.Expiration.Services;
using BrareVan.LorbeRel.Security.UI.Expiration.ViewModels;
using CurrentUserManager = BrareVan.LorbeRel.Security.UI.UserSession.CurrentUserManager;
using BrareVan.LorbeRel.Security.UI.Membership;
using BrareVan.LorbeRel.Security.UI.PrivacyAndTerms.ViewModels;
using BrareVan.LorbeRel.Security.UI.ReferAFriend.ViewModels;
using BrareVan.LorbeRel.Security.UI.Referrals;
using BrareVan.LorbeRel.Security.UI.Sharing;
using BrareVan.LorbeRel.Security.UI.UserSession;
using Autofac;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using IReferralInfoProvider = BrareVan.LorbeRel.Security.UI.Referrals.IReferralInfoProvider;

namespace BrareVan.LorbeRel.Security.UI;

public class SecurityUiModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // ConsentInitializer has no lifetime modifier, so each resolve of one of its interfaces
        // creates a new instance.
        builder.RegisterType<ConsentInitializer>().AsImplementedInterfaces();
        builder.RegisterType<ConsentVisibilityChecker>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<UserLocationProvider>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<ConsentReader>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<DataConsentSetter>().AsImplementedInterfaces().SingleInstance();
        // Registered by class only and shared, so every consumer that injects the settings view
        // model by its class gets the same object.
        builder.RegisterType<DataConsentSettingsViewModel>().SingleInstance();
        // These three view models are registered by class only with the default lifetime, so each
        // resolution gives a fresh instance.
        builder.RegisterType<ConsentScreenViewModel>();
        builder.RegisterType<ConsentCustomizationViewModel>();
        builder.RegisterType<ConsentInformationViewModel>();
        // Exposed both through its interfaces and as its own class, so it can be injected either
        // way.
        builder.RegisterType<PrivacyAndTermsLinksViewModel>()
            .AsImplementedInterfaces().AsSelf();
        builder.RegisterType<PrivacyPreferencesViewModel>()
            .AsImplementedInterfaces().AsSelf();
        builder.RegisterType<PrivacyAndTermsContainerViewModel>()
            .AsImplementedInterfaces().AsSelf();
        // Keyed registration: the handler resolves only as IStartupViewHandler under the key
        // "data_consent_screen", not as its class or other interfaces, and each resolve creates a
        // new instance.
        builder.RegisterType<ConsentScreenHandler>().Keyed<IStartupViewHandler>("data_consent_screen");
        // Shared, so every consumer of its interfaces sees one state object.
        builder.RegisterType<ConsentScreenState>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<MfaViewModel>().AsImplementedInterfaces().AsSelf().SingleInstance();
        builder.RegisterType<CrossSellVpnApplicationViewModel>().AsImplementedInterfaces().AsSelf().SingleInstance();
        builder.RegisterType<QrCodeViewModel>().AsImplementedInterfaces().AsSelf().SingleInstance();
        builder.RegisterType<SubscriptionActionViewModel>().AsImplementedInterfaces().AsSelf().SingleInstance();
        builder.RegisterType<SubscriptionBannerViewModel>().AsImplementedInterfaces().AsSelf().SingleInstance();
        builder.RegisterType<BillingAlertViewModel>().AsImplementedInterfaces().AsSelf().SingleInstance();
        builder.RegisterType<UserActionViewModel>().AsImplementedInterfaces().AsSelf().SingleInstance();
        builder.RegisterType<ReferAFriendViewModel>().AsImplementedInterfaces().AsSelf().SingleInstance();
        // Unlike the surrounding billing view models, the two credit card expiration view models
        // are not singletons, so each consumer gets its own.
        builder.RegisterType<CreditCardExpirationViewModel>().AsImplementedInterfaces().AsSelf();
        builder.RegisterType<DashboardCreditCardExpirationViewModel>();
        // ICreditCardExpirationAlertController is also named explicitly, so the controller
        // resolves as that interface, its other interfaces and its class, all sharing one
        // instance.
        builder.RegisterType<CreditCardExpirationAlertController>()
            .AsImplementedInterfaces().AsSelf().As<ICreditCardExpirationAlertController>().SingleInstance();
        builder.RegisterType<MembershipHandler>().AsImplementedInterfaces().AsSelf().SingleInstance();
        builder.RegisterType<ExpiredMembershipObserver>().AsImplementedInterfaces().AsSelf().SingleInstance();
        builder.RegisterType<CreditCardExpirationObserver>().AsImplementedInterfaces().AsSelf().SingleInstance();
        builder.RegisterType<BillingAlertService>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<BillingAlertUtmDecorator>().AsImplementedInterfaces().SingleInstance();
        // Referral, social-link and MFA URL services are each bound to the one interface named
        // here instead of all their interfaces.
        builder.RegisterType<ReferralInfoProvider>().As<IReferralInfoProvider>().SingleInstance();
        builder.RegisterType<ReferralsUrlApiClient>().As<IReferralsUrlApiClient>();
        builder.RegisterType<Account.UpsellInviteApiClient>().AsImplementedInterfaces();
        builder.RegisterType<SocialMediaLinkProvider>().As<ISocialMediaLinkProvider>().SingleInstance();
        // Both are singletons, so the user state, listeners and periodic task they hold exist once
        // per container.
        builder.RegisterType<CurrentUserManager>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<UserDataSynchronizer>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<MfaUrlProvider>().As<IMfaUrlProvider>();
        builder.RegisterType<MfaService>().AsImplementedInterfaces().AsSelf().SingleInstance();
    }
}

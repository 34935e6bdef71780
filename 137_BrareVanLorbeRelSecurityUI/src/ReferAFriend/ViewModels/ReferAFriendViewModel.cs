/*
 * Screen behind the refer-a-friend page. It fetches the user's referral URL each time it is
 * activated, and again on user or status changes while logged in. UpdateReferralInfo turns each
 * result into the error message, the two enable/error flags and the link. The last good link is
 * cached so that a reactivated screen shows it before the new fetch finishes. Commands copy the
 * link, reset the tooltip, open localized FAQ and terms pages from remote config, and build share
 * URIs for each social channel. Every user action also sends analytics events through
 * _bridaLiaUiEvents, and most of them log a user-journey event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Common.Results;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.UI.Referrals;
using BrareVan.LorbeRel.Security.UI.Sharing;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Security.UI.ReferAFriend.ViewModels
{
    public sealed class ReferAFriendViewModel
        : Caliburn.Micro.Screen
            , IOnUserChange
            , IOnUserStatusChange
    {
        private readonly ILogger<ReferAFriendViewModel> _logger;
        private readonly IReferralInfoProvider _referralInfoProvider;
        private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
        private readonly ISocialMediaLinkProvider _socialMediaLinkProvider;
        private readonly IBrowser _browser;
        private readonly ICurrentUser _currentUser;
        private readonly IBridaLiaUiEvents _bridaLiaUiEvents;
        /// <summary>
        /// Code 0 matches neither special case in the mapper, so it selects the general fallback
        /// message.
        /// </summary>
        private const int DefaultErrorCode = 0;
        /// <summary>
        /// Last successfully fetched URL. It outlives deactivation and is copied into ReferralLink
        /// at the start of each activation.
        /// </summary>
        private string? _referralLinkCache;

        public TranslationKeys Title => TranslationKeys.rf_title;

        /// <summary>
        /// Switched to the "copied" key after a successful copy, and switched back by
        /// ResetToolTipCommand.
        /// </summary>
        private TranslationKeys _toolTipText = TranslationKeys.general_tooltip_copy;

        public TranslationKeys ToolTipText
        {
            get => _toolTipText;
            private set
            {
                if (_toolTipText == value)
                {
                    return;
                }

                _toolTipText = value;
                NotifyOfPropertyChange();
            }
        }

        private string? _referralLink;

        public string? ReferralLink
        {
            get => _referralLink;

            private set
            {
                // Ordinal comparison skips assignments that change nothing, so no notification or
                // command re-query is raised for them.
                if (string.Equals(_referralLink, value, StringComparison.Ordinal))
                {
                    return;
                }

                _referralLink = value;
                // CopyLinkCommand's can-execute predicate reads ReferralLink, so it must be
                // re-queried here. The cast succeeds because the constructor creates it as a
                // RelayCommand.
                NotifyOfPropertyChange();
                (CopyLinkCommand as RelayCommand)?.NotifyCanExecuteChanged();
            }
        }

        public ICommand ReferAFriendCommand { get; }

        public ICommand CopyLinkCommand { get; }

        public ICommand ResetToolTipCommand { get; }

        public IAsyncRelayCommand OpenFrequentlyAskedQuestionsCommand { get; }

        public IAsyncRelayCommand OpenTermsOfServiceCommand { get; }

        public IAsyncRelayCommand<SocialMedia> ShareCommand { get; }

        private ReferAFriendErrorMessage? _errorMessage;

        public ReferAFriendErrorMessage? ErrorMessage
        {
            get => _errorMessage;
            private set
            {
                if (Equals(_errorMessage, value))
                {
                    return;
                }

                _errorMessage = value;
                NotifyOfPropertyChange();
            }
        }

        private bool _hasReferralError;

        public bool HasReferralError
        {
            get => _hasReferralError;
            private set
            {
                if (_hasReferralError == value)
                {
                    return;
                }

                _hasReferralError = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Starts true, so the feature looks enabled before the first fetch completes. After each
        /// update it is the inverse of HasReferralError.
        /// </summary>
        private bool _isReferAFriendEnabled = true;

        public bool IsReferAFriendEnabled
        {
            get => _isReferAFriendEnabled;
            private set
            {
                if (_isReferAFriendEnabled == value)
                {
                    return;
                }

                _isReferAFriendEnabled = value;
                NotifyOfPropertyChange();
            }
        }

        public ReferAFriendViewModel(
            IReferralInfoProvider referralInfoProvider,
            IOptionsMonitor<RemoteConfigDto> remoteConfig,
            ISocialMediaLinkProvider socialMediaLinkProvider,
            IBrowser browser,
            ICommandFactory commandFactory,
            ICurrentUser currentUser,
            IBridaLiaUiEvents bridaLiaUiEvents,
            ILogger<ReferAFriendViewModel> logger)
        {
            _logger = logger;
            _referralInfoProvider = referralInfoProvider;
            _remoteConfig = remoteConfig;
            _socialMediaLinkProvider = socialMediaLinkProvider;
            _browser = browser;
            _currentUser = currentUser;
            _bridaLiaUiEvents = bridaLiaUiEvents;

            // Copying is only allowed once a non-blank link is known.
            CopyLinkCommand = new RelayCommand(CopyLink, () => !string.IsNullOrWhiteSpace(ReferralLink));
            ResetToolTipCommand = new RelayCommand(ResetToolTip);

            // ReferAFriend only records analytics. The share menu itself comes from the view.
            ReferAFriendCommand = new RelayCommand(ReferAFriend);
            OpenFrequentlyAskedQuestionsCommand = commandFactory.Create("OpenFrequentlyAskedQuestions", OpenFrequentlyAskedQuestions);
            OpenTermsOfServiceCommand = commandFactory.Create("OpenTermsOfService", OpenTermsOfService);
            ShareCommand = commandFactory.Create<SocialMedia>("Share", Share);
        }

        /// <summary>
        /// Fetches only when a user is logged in. Otherwise the previous link, cache and error
        /// state are left as they are.
        /// </summary>
        public async Task OnUserChanged(User user, CancellationToken token)
        {
            if (_currentUser.IsLoggedIn())
            {
                var referAFriendUrlResult = await _referralInfoProvider.GetReferAFriendUrl();
                UpdateReferralInfo(referAFriendUrlResult);
            }
        }

        public async Task OnUserStatusChanged(User user, CancellationToken cancellationToken)
        {
            await OnUserChanged(user, cancellationToken);
        }

        /// <summary>
        /// Gives ErrorMessage the fallback text before any fetch has run, so the error view always
        /// has something to bind to.
        /// </summary>
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            ErrorMessage = ReferAFriendErrorMessageMapper.GetErrorMessage(DefaultErrorCode);

            return base.OnInitializeAsync(cancellationToken);
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The cached link is restored first, so copy and share work at once while the fresh
            // fetch runs.
            ReferralLink = _referralLinkCache;

            // The fetch is started without being awaited, so activation does not wait on the
            // network. The task is handed to SafeIgnore with the logger.
            FetchLinkAndSendDiagnostics().SafeIgnore(_logger);

            _bridaLiaUiEvents.ItemShown("settings", "refer_a_friend", UIItemType.Form, string.Empty);

            return base.OnActivateAsync(cancellationToken);
        }

        private void CopyLink()
        {
            // Both events are sent before the blank-link guard, so a click is counted even when
            // there is nothing to copy.
            _logger.LogUserJourneyEvent("ReferralCopyLinkClicked");
            _bridaLiaUiEvents.ItemClicked("refer_a_friend", "copy_referral_link", UIItemType.CustomAction, string.Empty);

            if (string.IsNullOrWhiteSpace(ReferralLink))
            {
                return;
            }

            try
            {
                // The second argument asks the clipboard to keep the data after the application
                // exits. Clipboard access can throw when another process holds it, and in that
                // case the error is logged and the tooltip stays unchanged.
                Clipboard.SetDataObject(ReferralLink, true);
                ToolTipText = TranslationKeys.general_tooltip_copied;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to copy referral link to clipboard.");
            }
        }

        private void ResetToolTip()
        {
            // Restores the "copy" prompt, typically after the tooltip has shown "copied".
            if (ToolTipText != TranslationKeys.general_tooltip_copy)
            {
                ToolTipText = TranslationKeys.general_tooltip_copy;
            }
        }

        private void ReferAFriend()
        {
            _bridaLiaUiEvents.ItemClicked("refer_a_friend", "share_referral_link", UIItemType.CustomAction, string.Empty);
            _bridaLiaUiEvents.ItemShown("refer_a_friend", "referral_share_menu", UIItemType.Form, string.Empty);
        }

        private async Task OpenFrequentlyAskedQuestions(CancellationToken token)
        {
            _logger.LogUserJourneyEvent("ReferralOpenFAQClicked");
            _bridaLiaUiEvents.ItemClicked("refer_a_friend", "learn_more", UIItemType.Link, string.Empty);

            // Remote config is read through CurrentValue on every click, so updated links apply
            // without recreating the screen. If GetCurrent returns null, nothing is opened.
            var faqUri = new LocalizedJsonString(_remoteConfig.CurrentValue.ReferAFriendFaqLink).GetCurrent();
            if (faqUri is not null)
            {
                await _browser.Open(faqUri);
            }
        }

        private async Task OpenTermsOfService(CancellationToken token)
        {
            _logger.LogUserJourneyEvent("ReferralTOSClicked");
            _bridaLiaUiEvents.ItemClicked("refer_a_friend", "terms_and_conditions", UIItemType.Link, string.Empty);

            var tosUri = new LocalizedJsonString(_remoteConfig.CurrentValue.ReferAFriendTermsOfServiceLink).GetCurrent();
            if (tosUri is not null)
            {
                await _browser.Open(tosUri);
            }
        }

        private async Task Share(SocialMedia socialMedia, CancellationToken token)
        {
            // Without a link no events are sent and nothing is opened.
            if (ReferralLink is null)
            {
                return;
            }

            // The log name and the analytics item name come from separate tables. For example,
            // Gmail logs "ShareViaGmailClicked" but reports the item "mail". Email, and any value
            // not listed, falls to the email defaults.
            var logEventName = socialMedia switch
            {
                SocialMedia.Facebook => "ShareOnFacebookClicked",
                SocialMedia.Messenger => "ShareOnMessengerClicked",
                SocialMedia.X => "ShareOnXClicked",
                SocialMedia.WhatsApp => "ShareOnWhatsAppClicked",
                SocialMedia.Gmail => "ShareViaGmailClicked",
                SocialMedia.LinkedIn => "ShareOnLinkedInClicked",
                _ => "ShareViaEmailClicked"
            };

            var shareUsingMenuItemName = socialMedia switch
            {
                SocialMedia.Facebook => "facebook",
                SocialMedia.Messenger => "messenger",
                SocialMedia.X => "x",
                SocialMedia.WhatsApp => "whatsapp",
                SocialMedia.LinkedIn => "linkedin",
                _ => "mail",
            };

            _logger.LogUserJourneyEvent(logEventName);
            _bridaLiaUiEvents.ItemClicked("referral_share_menu", "share_via_channel", UIItemType.CustomAction, shareUsingMenuItemName);

            // Lazy defers parsing, so the referral link is only turned into a Uri for Facebook,
            // Messenger and LinkedIn. The redirect URL is only read for Facebook and Messenger.
            var lazyReferralUri = new Lazy<Uri>(() => new Uri(ReferralLink));
            var lazyRedirectedUri = new Lazy<Uri>(() => new Uri(new LocalizedJsonString(_remoteConfig.CurrentValue.SocialMediaRedirectUrl).GetCurrent() ?? string.Empty));

            // X and WhatsApp share the formatted rf_share_message text containing the link. Email
            // and Gmail add the rf_share_subject text as the subject. An unlisted enum value
            // yields null, so nothing is opened.
            var shareUri = socialMedia switch
            {
                SocialMedia.Facebook =>
                    _socialMediaLinkProvider.GetFacebookShareUri(lazyReferralUri.Value, Consts.FacebookAppId, lazyRedirectedUri.Value),
                SocialMedia.Messenger =>
                    _socialMediaLinkProvider.GetMessengerShareUri(lazyReferralUri.Value, Consts.FacebookAppId, lazyRedirectedUri.Value),
                SocialMedia.X =>
                    _socialMediaLinkProvider.GetTwitterShareUri(TranslationKeys.rf_share_message.GetEnumFormattedValue(ReferralLink)),
                SocialMedia.WhatsApp =>
                    _socialMediaLinkProvider.GetWhatsAppWebShareUri(TranslationKeys.rf_share_message.GetEnumFormattedValue(ReferralLink)),
                SocialMedia.Email =>
                    _socialMediaLinkProvider.GetEmailShareUri(subject: TranslationKeys.rf_share_subject.GetEnumValue(), body: TranslationKeys.rf_share_message.GetEnumFormattedValue(ReferralLink)),
                SocialMedia.Gmail =>
                    _socialMediaLinkProvider.GetGmailShareUri(subject: TranslationKeys.rf_share_subject.GetEnumValue(), body: TranslationKeys.rf_share_message.GetEnumFormattedValue(ReferralLink)),
                SocialMedia.LinkedIn =>
                    _socialMediaLinkProvider.GetLinkedInShareUri(lazyReferralUri.Value),
                _ => default,
            };

            if (shareUri is not null)
            {
                await _browser.OpenTrustedWebLink(shareUri);
            }
        }

        /// <summary>
        /// Fetches the URL and applies the result. On failure it reports which error form was
        /// shown: for example, error code 908213 sends the item name
        /// "refer_a_friend_trial_in_progress".
        /// </summary>
        private async Task FetchLinkAndSendDiagnostics()
        {
            var referAFriendUrlResult = await _referralInfoProvider.GetReferAFriendUrl();
            UpdateReferralInfo(referAFriendUrlResult);

            if (!referAFriendUrlResult.Success)
            {
                // UpdateReferralInfo has just assigned _errorMessage from the mapper, which never
                // returns null, so the dereference here reads the message for this result.
                _bridaLiaUiEvents.ItemShown("refer_a_friend", _errorMessage!.AnalyticsItemName , UIItemType.Form, string.Empty);
            }
        }

        /// <summary>
        /// The result is passed with in, as a read-only reference. The mapper runs even on success,
        /// but the message stays hidden because HasReferralError is then false.
        /// </summary>
        private void UpdateReferralInfo(in Result<ReferAFriendUrl> referAFriendUrlResult)
        {
            ErrorMessage = ReferAFriendErrorMessageMapper.GetErrorMessage(referAFriendUrlResult.ErrorCode);
            HasReferralError = !referAFriendUrlResult.Success;
            IsReferAFriendEnabled = referAFriendUrlResult.Success;

            // On failure, ReferralLink and the cache keep their previous values, so an earlier
            // link can still be copied or shared.
            if (referAFriendUrlResult.Success)
            {
                // The chained assignment updates the cache and the property together, and the
                // property setter raises its notification.
                _referralLinkCache = ReferralLink = referAFriendUrlResult.Value.Url;
            }
        }

        /// <summary>
        /// Returns the localized title followed by a period.
        /// </summary>
        public override string ToString()
        {
            return $"{Title.GetEnumValue()}.";
        }
    }
}

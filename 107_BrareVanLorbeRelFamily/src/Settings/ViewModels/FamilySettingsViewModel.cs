/*
 * Backs the family settings page. Every displayed property reads IFamilyAvailability.Membership
 * each time it is read instead of caching it, so Handle only has to call Refresh when availability
 * changes. A null Membership means no group: the upsell is visible, the member list is empty and
 * there are zero free seats. The two commands open the configured links through the trust-pass
 * launcher, reading the current options on each click.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Family.Availability;
using BrareVan.UI.Commands;
using BrareVan.LorbeRel.Family.Extensions;
using BrareVan.LorbeRel.Family.Models;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Family.Settings.ViewModels;

internal sealed class FamilySettingsViewModel : PropertyChangedBase,
    IEventHandler<FamilyAvailabilityChanged>
{
    /// <summary>
    /// Colours are handed out by list position and cycle; with N enum values, the member at
    /// position N reuses the first colour.
    /// </summary>
    private static readonly FamilyAvatarColor[] _avatarColors =
        Enum.GetValues<FamilyAvatarColor>();

    private readonly IFamilyAvailability _availability;
    private readonly ICurrentUser _currentUser;
    private readonly IOptionsMonitor<FamilySettings> _settings;
    private readonly IUrlWithTrustPassLauncher _urlLauncher;

    public bool IsInGroup => _availability.Membership != null;

    public bool IsUpsellVisible => !IsInGroup;

    public bool IsOwner => _availability.Membership?.Role == FamilyRole.Manager;

    /// <summary>
    /// True for every non-manager role, including supervised; false when there is no membership.
    /// </summary>
    public bool IsMember =>
        _availability.Membership is { } membership && membership.Role != FamilyRole.Manager;

    public string GroupName => _availability.Membership?.GroupName ?? string.Empty;

    /// <summary>
    /// Empty when no end date is found, so the plan line shows nothing.
    /// </summary>
    public string PlanDetails =>
        FamilyServiceEndDate() is { } end
            ? TranslationKeys.SettingsFamilyPlanDetailsFormat.GetEnumFormattedValue(
                end.ToLongDateStringLocalised())
            : string.Empty;

    /// <summary>
    /// OrderBy puts false before true, so managers come first; the sort is stable, so the other
    /// members keep their list order. Colours are assigned after sorting, so the first manager
    /// always gets the first colour.
    /// </summary>
    public IReadOnlyList<FamilyMemberViewModel> Members =>
        _availability.Membership is { } membership
            ? [
                .. membership.Members
                    .OrderBy(member => member.Role != FamilyRole.Manager)
                    .Select((member, index) => new FamilyMemberViewModel(
                        member.Name,
                        member.Role,
                        IsCurrentUser(membership, member),
                        _avatarColors[index % _avatarColors.Length]))
            ]
            : [];

    public bool CanInvite => IsOwner && FreeSeats > 0;

    public string FreeSeatsText
    {
        get
        {
            int seats = FreeSeats;
            // Only exactly one seat uses the singular string; 0, 2 and so on go through the
            // format, for example 0 gives the format filled with 0.
            return seats == 1
                ? TranslationKeys.SettingsFamilyInviteOneAvailable.GetEnumValue()
                : TranslationKeys.SettingsFamilyInviteFreeSeatsFormat.GetEnumFormattedValue(seats);
        }
    }

    public IAsyncRelayCommand ViewActivityCommand { get; }

    public IAsyncRelayCommand InviteMemberCommand { get; }

    /// <summary>
    /// Clamped so that overuse never shows as negative: MaxSeats 5 and UsedSeats 7 give 0, not -2.
    /// </summary>
    private int FreeSeats =>
        _availability.Membership is { } membership
            ? Math.Max(0, membership.MaxSeats - membership.UsedSeats)
            : 0;

    public FamilySettingsViewModel(
        IFamilyAvailability availability,
        ICurrentUser currentUser,
        IOptionsMonitor<FamilySettings> settings,
        IUrlWithTrustPassLauncher urlLauncher,
        ICommandFactory commandFactory)
    {
        _availability = availability;
        _currentUser = currentUser;
        _settings = settings;
        _urlLauncher = urlLauncher;
        ViewActivityCommand = commandFactory.Create("ViewActivityCommand", ViewActivity);
        InviteMemberCommand = commandFactory.Create("InviteMemberCommand", InviteMember);
    }

    public Task Handle(FamilyAvailabilityChanged notification, CancellationToken cancellationToken)
    {
        // Refresh from PropertyChangedBase raises change notification for every property, which
        // re-reads all the live getters above.
        Refresh();
        return Task.CompletedTask;
    }

    /// <summary>
    /// The membership carries no user identity, so a member counts as the current user only when
    /// the viewer is not a manager and exactly one non-manager is listed. A manager plus one member
    /// flags that member; a manager plus two members flags nobody. A manager viewer is never
    /// flagged.
    /// </summary>
    private static bool IsCurrentUser(FamilyMembership membership, FamilyMember member) =>
        membership.Role != FamilyRole.Manager
        && member.Role != FamilyRole.Manager
        && membership.Members.Count(other => other.Role != FamilyRole.Manager) == 1;

    /// <summary>
    /// Latest expiration among the user's group-security subscriptions.
    /// </summary>
    private DateTime? FamilyServiceEndDate() =>
        _currentUser.User.Subscriptions
            .Where(subscription => subscription.ServiceType == BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.ServiceType.GroupSecurity)
            .Max(subscription => subscription.ExpirationDate);

    private Task ViewActivity(CancellationToken cancellationToken)
    {
        // Reads ActivityUrl at click time, so option changes apply without recreating the view
        // model; the cancellation token is not passed on.
        return _urlLauncher.OpenUrlWithTrustPass(_settings.CurrentValue.ActivityUrl);
    }

    private Task InviteMember(CancellationToken cancellationToken)
    {
        // Same pattern as ViewActivity, using the invite link.
        return _urlLauncher.OpenUrlWithTrustPass(_settings.CurrentValue.InviteMemberUrl);
    }
}

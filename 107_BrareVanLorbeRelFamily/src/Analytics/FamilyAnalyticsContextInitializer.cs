/*
 * Keeps the family fields of the analytics context in step with family availability. Set and
 * OnLogin write them into the context they are given, a FamilyAvailabilityChanged event writes
 * them into the injected app context, and OnLogout clears them all. Update reads the current
 * membership. With none, it sets "family active" to false only when the membership is known,
 * otherwise unsets it, and then clears role, member count and monitoring. With a membership, it
 * sets each field where a value applies and unsets it where none does, so no value from an earlier
 * membership is left behind.
 */
using moose.bridalia;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Family.Availability;
using BrareVan.LorbeRel.Family.Models;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Family.Analytics;

internal sealed class FamilyAnalyticsContextInitializer
    : IAnalyticsContext,
    IUserAnalyticsContext,
    IEventHandler<FamilyAvailabilityChanged>
{
    private readonly IBridaLiaContext appContext;
    private readonly IFamilyAvailability availability;

    public FamilyAnalyticsContextInitializer(
        IBridaLiaContext appContext,
        IFamilyAvailability availability)
    {
        this.appContext = appContext;
        this.availability = availability;
    }

    public Task Set(IBridaLiaContext context)
    {
        Update(context);
        return Task.CompletedTask;
    }

    public Task OnLogin(IBridaLiaContext context)
    {
        Update(context);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Logout unsets "active" outright instead of asking availability, so no family state carries
    /// over to the next user.
    /// </summary>
    public Task OnLogout(IBridaLiaContext context)
    {
        context.UnsetFamilyIsActive();
        Unset(context);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The event carries no context, so the injected app context is the one updated.
    /// </summary>
    public Task Handle(FamilyAvailabilityChanged notification, CancellationToken cancellationToken)
    {
        Update(appContext);
        return Task.CompletedTask;
    }

    private void Update(IBridaLiaContext context)
    {
        FamilyMembership? membership = availability.Membership;

        if (membership is null)
        {
            // Tells "known to have no family" (false) apart from "not known yet" (unset).
            if (availability.IsMembershipKnown)
            {
                context.SetFamilyIsActive(false);
            }
            else
            {
                context.UnsetFamilyIsActive();
            }

            Unset(context);
            return;
        }

        context.SetFamilyIsActive(true);

        if (ToAnalyticsRole(membership.Role) is { } role)
        {
            context.SetFamilyRole(role);
        }
        else
        {
            context.UnsetFamilyRole();
        }

        // Only managers report a member count. A Member or Supervised user has the count unset,
        // whatever UsedSeats holds.
        if (membership.Role == FamilyRole.Manager)
        {
            context.SetFamilyMembersCount(membership.UsedSeats);
        }
        else
        {
            context.UnsetFamilyMembersCount();
        }

        // A null ShouldSendAlerts unsets monitoring rather than reporting false.
        if (membership.ShouldSendAlerts is { } alerts)
        {
            context.SetFamilyMonitoringEnabled(alerts);
        }
        else
        {
            context.UnsetFamilyMonitoringEnabled();
        }
    }

    private static void Unset(IBridaLiaContext context)
    {
        context.UnsetFamilyRole();
        context.UnsetFamilyMembersCount();
        context.UnsetFamilyMonitoringEnabled();
    }

    /// <summary>
    /// Any role other than these three maps to null, which leaves the analytics role unset.
    /// </summary>
    private static BridaliaFamilyRole? ToAnalyticsRole(FamilyRole role) => role switch
    {
        FamilyRole.Manager => BridaliaFamilyRole.Manager,
        FamilyRole.Member => BridaliaFamilyRole.Member,
        FamilyRole.Supervised => BridaliaFamilyRole.Supervised,
        _ => null
    };
}

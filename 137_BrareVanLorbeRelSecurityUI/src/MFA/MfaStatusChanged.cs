/*
 * Carries the newly cached MFA status that MfaService publishes when a refresh finds a changed
 * value.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.UI.MFA;

public sealed class MfaStatusChanged : IBaseEvent, INotification
{
    public MfaStatusChanged(MultiFactorAuthenticationStatus mfaStatus)
    {
        MfaStatus = mfaStatus;
    }

    public MultiFactorAuthenticationStatus MfaStatus { get; }
}

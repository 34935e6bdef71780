/*
 * Reacts to high-importance alert updates by telling the account icon state whether the alert's
 * reason is a failed payment.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.SearchBar;
using BrareVan.LorbeRel.Security.UI.Expiration.Services;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.UI.SearchBar;

internal class FailedPaymentHandler : IUiEventHandler<HighImportanceAlertUpdated>
{
    private readonly IAccountIconState _accountIconState;

    public FailedPaymentHandler(IAccountIconState accountIconState)
    {
        _accountIconState = accountIconState;
    }
    public Task Handle(HighImportanceAlertUpdated notification, CancellationToken cancellationToken)
    {
        var isPaymentFailed = notification.Reason == Contracts.BillingAlert.Models.AlertType.PaymentFailed;
        // The flag is set on every update, so an alert with any other reason passes false rather
        // than leaving the earlier value.
        _accountIconState.SetPaymentFailed(isPaymentFailed);

        return Task.CompletedTask;
    }
}

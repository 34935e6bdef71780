/*
 * Event carrying an alert type and an optional action URL, which is empty unless one is supplied.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;

namespace BrareVan.LorbeRel.Security.UI.Expiration.Services;

public sealed record HighImportanceAlertUpdated(AlertType Reason, string ActionUrl = "") : IBaseEvent;

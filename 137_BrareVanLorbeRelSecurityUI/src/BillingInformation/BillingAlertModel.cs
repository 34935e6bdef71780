/*
 * Immutable record holding what one billing alert shows: three translation keys, the button link,
 * two analytics labels and the alert type.
 */
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Security.UI.BillingInformation;

public sealed record BillingAlertModel(
    TranslationKeys HeaderKey,
    TranslationKeys BodyKey,
    TranslationKeys ButtonTextKey,
    string ButtonLink,
    string AnalyticsLabel,
    string ActionAnalyticsLabel,
    AlertType AlertType);

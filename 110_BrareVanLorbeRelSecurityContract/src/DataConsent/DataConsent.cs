namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

/// <summary>
/// This enumeration is stored in the registry for every user. When the enumeration is changed,
/// the logic for how to react to outdated values of the enumeration is stored must be updated.
/// </summary>
public enum DataConsent
{
    /// <summary>
    /// Values are persisted by number, so append new members at the end and never reorder.
    /// </summary>
    Undefined,
    EssentialOnly,
    All,
    Analytics,
    Advertising,
    Consented,
    Full,
    Essentials,
    SelectAll,
    OnlyAnalytics,
    OnlyDiagnostics,
    NecessityOnly,
    // The name the consent screen checks for a user who has not chosen yet.
    NotSet = Undefined
    ,Given = All,
    GivenSetup = SelectAll
}

/*
 * Lets code tag almost any element with translation keys from the enum, passing the result of
 * BuildStringKeys over them to the base translation attribute.
 */
using BrareVan.UI.Localization.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Models;

/// <summary>
/// Covers every attribute target; AllowMultiple keeps its default, so an element takes at most one
/// such attribute.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter)]
internal sealed class ThreatProtectionTranslationKeyAttribute(params ThreatProtectionTranslationKeys[] translationKeys)
    : TranslationAttribute(BuildStringKeys(translationKeys));

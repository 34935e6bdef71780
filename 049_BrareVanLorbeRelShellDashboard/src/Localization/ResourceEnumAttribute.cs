using BrareVan.UI.Localization.Contracts;

namespace BrareVan.LorbeRel.Shell.Dashboard.Localization;

/// <summary>
/// The string-table key a translation key member stands for.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal sealed class ResourceEnumAttribute(string key) : TranslationAttribute([key]);

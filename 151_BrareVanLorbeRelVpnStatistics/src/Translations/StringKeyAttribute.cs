using BrareVan.UI.Localization.Contracts;

namespace BrareVan.UI.Localization.TranslationKey;

/// <summary>
/// Names the one resource key of an enum member; GetEnumValue/Translate look it up like any TranslationAttribute.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class StringKeyAttribute(string key) : TranslationAttribute([key]);

using System.ComponentModel;

namespace LorbeRel.Core.Localization;

/// <summary>The app's languages; the description is the culture name.</summary>
public enum LocalizationLanguage
{
    [Description("en-US")]
    Default
}

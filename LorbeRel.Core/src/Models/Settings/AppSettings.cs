namespace LorbeRel.Core.Models.Settings;

public class AppSettings
{
    public string LocalizationCulture { get; set; } = "en-US";

    public string LocalizationCultureTwoLetterIso { get; set; } = "en";
}

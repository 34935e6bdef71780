namespace LorbeRel.Core.Models.Settings;

public class FendatoEventFeatureConfig
{
    public TimeSpan OldEventsDeletingAge { get; set; }

    public TimeSpan OldEventsDeletingInterval { get; set; }
}

namespace BrareVan.LorbeRel.Shell.Settings.Configuration;

/// <summary>
/// "Zones:Settings": the settings groups in menu order; a group lists its item ids directly or in sections.
/// </summary>
internal class ZoneConfiguration
{
    public List<Group> Groups { get; set; } = [];
}

internal class Group
{
    public string Id { get; set; } = string.Empty;

    public List<string> Items { get; set; } = [];

    public List<Section> Sections { get; set; } = [];
}

internal class Section
{
    public bool IsCard { get; set; }

    public SectionPlacement Placement { get; set; }

    public List<string> Items { get; set; } = [];
}

/*
 * Mutable model of one blockable category, with its area, ID, texts and two flags; Title and
 * Description start as empty strings rather than null.
 */
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Models;

public class ThreatCategory
{
    public BlockableCategory Category { get; set; }

    public BlockableCategoryArea CategoryArea { get; set; }

    public int Id { get; set; }

    public string Title { get; set; } = string.Empty;

    public string Description { get; set; } = string.Empty;

    public bool Enabled { get; set; }

    public bool CanBeEnabled { get; set; }
}

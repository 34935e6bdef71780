/*
 * Holds four settable lists of strings, one per menu zone, each initialised empty rather than
 * null.
 */
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Shell.Main.Configuration;

internal class ZoneConfiguration
{
    public List<string> TopMenu { get; set; } = [];

    public List<string> FooterMenu { get; set; } = [];

    public List<string> FloatingMenu { get; set; } = [];

    public List<string> InvisibleMenu { get; set; } = [];
}

/*
 * Contract returning OS date and time culture settings as a string-keyed map.
 */
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Audit.Os;

public interface IOsInfo
{
    Dictionary<string, object> GetOsDateTimeCultureSettings();
}

using System;
using System.Collections.Generic;
using System.Linq;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Models;

/// <summary>
/// A referrer (site) with the trackers detected on it, as the UI shows it.
/// </summary>
public class Referrer
{
    public Referrer(IEventFacade eventFacade)
    {
        EventFacade = eventFacade;
    }

    public IEventFacade EventFacade { get; }
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public bool IsBlocked { get; set; }
    public int BlockedCount { get; set; }
    public int AllowedItemsCount { get; set; }
    public DateTimeOffset Timestamp { get; set; }
    public List<DetectedUrl> DetectedTrackers { get; set; } = [];

    public void ClearTrackers() => DetectedTrackers.Clear();

    public void AddTracker(DetectedUrl url) => DetectedTrackers.Add(url);

    /// <summary>
    /// Drops a blocked entry of a URL that is also listed as allowed.
    /// </summary>
    public void RemoveAlreadyAllowedDuplications()
    {
        var allowed = DetectedTrackers.Where(x => x.IsAllowlisted).Select(x => x.Url).ToHashSet();
        DetectedTrackers.RemoveAll(x => !x.IsAllowlisted && allowed.Contains(x.Url));
    }
}

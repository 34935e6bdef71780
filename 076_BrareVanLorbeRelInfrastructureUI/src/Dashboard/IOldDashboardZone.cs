/*
 * An obsolete dashboard zone contract that accepts dashboard view decorators during a transition.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dashboard;

[Obsolete("Exists for transition period, will be removed")]
public interface IOldDashboardZone : IZone
{
    public void AddView(Dashboard.DashboardZoneViewDecorator view);
}

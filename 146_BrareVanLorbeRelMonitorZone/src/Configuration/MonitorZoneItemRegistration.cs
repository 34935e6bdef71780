/*
 * Holds a view type and its weight; the view-model type is set afterwards by mutating the record.
 */
using System;

namespace BrareVan.LorbeRel.Monitor.Zone.Configuration;

public sealed record MonitorZoneItemRegistration(int Weight, Type ViewType)
{
    public Type? ViewModelType { get; private set; }

    public MonitorZoneItemRegistration WithViewModel<T>()
    {
        ViewModelType = typeof(T);
        return this;
    }
}

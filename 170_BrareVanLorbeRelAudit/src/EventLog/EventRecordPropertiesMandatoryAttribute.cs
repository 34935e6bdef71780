/*
 * Marker attribute that can be applied only to fields and holds no data.
 */
using System;

namespace BrareVan.LorbeRel.Audit.EventLog;

[AttributeUsage(AttributeTargets.Field)]
public class EventRecordPropertiesMandatoryAttribute : Attribute
{
    public EventRecordPropertiesMandatoryAttribute()
    {
    }
}

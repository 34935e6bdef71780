/*
 * Reads the event type from a JSON string through the GetEnumValueFromEnumMember extension,
 * passing an empty string when the value is null. Write emits the member name from ToString, or
 * the number for a value with no named member.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Notifications.Contracts.Extensions;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.Notifications.Contracts.Converters;

internal class InAppNotificationEventTypeConverter : JsonConverter<InAppNotificationEventType>
{
    public override InAppNotificationEventType Read(ref Utf8JsonReader reader, Type typeToConvert,
        JsonSerializerOptions options)
    {
        return (reader.GetString() ?? string.Empty).GetEnumValueFromEnumMember<InAppNotificationEventType>();
    }

    public override void Write(Utf8JsonWriter writer, InAppNotificationEventType value,
        JsonSerializerOptions options)
    {
        writer.WriteStringValue(value.ToString());
    }
}

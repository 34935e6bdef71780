/*
 * Pairs a trigger id with its trigger condition type for a template request.
 */
using BrareVan.BrazeWrapper.Models.Types;

namespace BrareVan.BrazeWrapper.Http.Models;

internal class TemplateRequest
{
    public required string TriggerId { get; init; }

    public required TriggerConditionType TriggerEventType { get; init; }
}

/*
 * Compares an in-app message template type with the expected one and throws a
 * BrazeProcessingException naming both when they differ.
 */
using BrareVan.BrazeWrapper.Http.Exceptions;
using BrareVan.BrazeWrapper.Models.Types;

namespace BrareVan.BrazeWrapper.Sdk.Extensions;

internal static class InAppMessageTemplateTypeExtensions
{
    public static void ThrowIfNotExpected(
        this InAppMessageTemplateType actualType,
        InAppMessageTemplateType expectedType)
    {
        if (actualType != expectedType)
        {
            throw new BrazeProcessingException($"Unsupported in-app message type: expected `{expectedType}`, received `{actualType}`.");
        }
    }
}

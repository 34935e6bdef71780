/*
 * Turns UserAttributes into a UserAttributesPayload, returning null instead of an empty payload.
 * Both methods list the same twelve properties, so a new attribute must be added to each.
 * Otherwise it is dropped from the payload, or the emptiness check returns null when only that
 * attribute is set.
 */
using BrareVan.BrazeWrapper.Models.Misc;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Extensions;

internal static class UserAttributesExtensions
{
    public static UserAttributesPayload? ToPayload(this UserAttributes? attributes)
    {
        // The null test short-circuits, so AllPropertiesAreNull never sees null. Only null counts
        // as empty: Email = "" with all else null still yields a payload holding that empty Email.
        return attributes is not null && !AllPropertiesAreNull(attributes)
            ? new UserAttributesPayload
            {
                Custom = attributes.Custom,
                FirstName = attributes.FirstName,
                LastName = attributes.LastName,
                Email = attributes.Email,
                DateOfBirth = attributes.DateOfBirth,
                Country = attributes.Country,
                Language = attributes.Language,
                HomeCity = attributes.HomeCity,
                Gender = attributes.Gender,
                Phone = attributes.Phone,
                EmailSubscribe = attributes.EmailSubscribe,
                PushSubscribe = attributes.PushSubscribe
            }
            : null;
    }

    /// <summary>
    /// Reads members without a null check, so calling it directly on null throws
    /// NullReferenceException.
    /// </summary>
    public static bool AllPropertiesAreNull(this UserAttributes attributes)
    {
        return attributes.Custom == null
               && attributes.FirstName == null
               && attributes.LastName == null
               && attributes.Email == null
               && attributes.DateOfBirth == null
               && attributes.Country == null
               && attributes.Language == null
               && attributes.HomeCity == null
               && attributes.Gender == null
               && attributes.Phone == null
               && attributes.EmailSubscribe == null
               && attributes.PushSubscribe == null;
    }
}

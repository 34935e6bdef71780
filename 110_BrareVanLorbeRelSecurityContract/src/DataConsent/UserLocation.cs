/*
 * Location record whose explicit settable properties replace the positional init-only ones, so
 * values can change after construction.
 */
namespace BrareVan.LorbeRel.Security.Contracts.DataConsent
{
    public sealed record UserLocation (string Country, string CountryCode, string City)
    {
        public string Country { get; set; } = Country;

        public string CountryCode { get; set; } = CountryCode;

        public string City { get; set; } = City;
    }
}

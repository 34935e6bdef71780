/*
 * Fills and clears the device part of the native library's context. Set reads brand, fingerprint,
 * model, OS, main-screen resolution and time zone from DevicePropertiesGetter and writes each one
 * with its own native setter. SetLocation writes city, country and region from the values the
 * caller passes. Clear unsets all ten fields that either setter writes, so one call removes both
 * groups. None of these methods loads the native DLLs first, unlike AnalyticsLogger.
 */
using BrareVan.FendaTo.Core;
using BrareVan.FendaTo.ThreatProtectionApp.Interfaces;

namespace BrareVan.FendaTo.ThreatProtectionApp
{
    public class DeviceContextSetter : IDeviceContextSetter
    {
        /// <summary>
        /// The native calls run in city, country, region order, which is not the parameter order.
        /// </summary>
        public void SetLocation(string city, string region, string country)
        {

            moosethreatprotectionappcsharp.threatprotectionapp_set_context_device_location_city(city);
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_device_location_country(country);
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_device_location_region(region);
        }

        public void Set()
        {
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_device_brand(DevicePropertiesGetter.Manufacturer());
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_device_fp(DevicePropertiesGetter.DeviceFingerPrint());
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_device_model(DevicePropertiesGetter.Model());
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_device_os(DevicePropertiesGetter.OS());
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_device_resolution(DevicePropertiesGetter.MainScreenResolution());
            // The device type is fixed to desktop rather than read from the machine.
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_device_type(ThreatprotectionappDeviceType.ThreatprotectionappDeviceTypeDesktop);
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_device_timeZone(DevicePropertiesGetter.TimeZone());
        }

        /// <summary>
        /// Also removes the three location fields, so callers need no separate location reset.
        /// </summary>
        public void Clear()
        {

            moosethreatprotectionappcsharp.threatprotectionapp_unset_context_device_brand();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_context_device_fp();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_context_device_location_city();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_context_device_location_country();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_context_device_location_region();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_context_device_model();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_context_device_os();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_context_device_resolution();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_context_device_type();
            moosethreatprotectionappcsharp.threatprotectionapp_unset_context_device_timeZone();
        }
    }
}

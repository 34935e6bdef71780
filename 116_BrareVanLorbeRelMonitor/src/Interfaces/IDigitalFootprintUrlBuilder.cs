/*
 * Builds a URL string from a digital footprint report status and a feature-availability flag.
 */
#nullable enable

using BrareVan.LorbeRel.Monitor.Enums;

namespace BrareVan.LorbeRel.Monitor.Interfaces;

internal interface IDigitalFootprintUrlBuilder
{
    string Build(DigitalFootprintReportStatus reportStatus, bool isFeatureAvailable);
}

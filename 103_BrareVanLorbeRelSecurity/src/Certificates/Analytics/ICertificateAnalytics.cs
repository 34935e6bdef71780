/*
 * Defines the one sink that takes a PdpActivity, passed by readonly reference, and logs it for
 * analytics.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.Infrastructure.Pdp;
using BrareVan.LorbeRel.Security.Contracts.Certificates;
using PayloadDictionary = System.Collections.Generic.Dictionary<string, object>;

namespace BrareVan.LorbeRel.Security.Certificates.Analytics;

internal interface ICertificateAnalytics
{
    void Log(in PdpActivity activity);
}

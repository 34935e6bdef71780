/*
 * Reports whether demand acceptance is in progress and asynchronously asks the user to accept
 * demands.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Demander;

internal interface IMeshnetDemandResolver
{
    bool UserIsInProcessAcceptingDemands { get; }
    Task<bool> UserAcceptedAllDemands(string analyticFromReference = "");
    Task<bool> MultiUserDemandAgreedToFix();
}

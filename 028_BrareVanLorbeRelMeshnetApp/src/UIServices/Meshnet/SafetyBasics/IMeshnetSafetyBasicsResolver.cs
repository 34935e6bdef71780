/*
 * Reads and saves whether the user has accepted meshnet safety basics.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.SafetyBasics;

internal interface IMeshnetSafetyBasicsResolver
{
    Task<bool> UserAcceptedSafetyBasics();

    Task SaveAcceptedSafetyBasics();
}

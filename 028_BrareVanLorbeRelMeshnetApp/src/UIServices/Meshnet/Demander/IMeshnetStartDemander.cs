/*
 * A start-up demand that reports whether it applies, handles agreement or refusal, and has a
 * Priority.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Meshnet.App.Models.Demander;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Demander;

internal interface IMeshnetStartDemander
{
    Task<MeshnetDemandType> QueryDemandApplies();
    Task<MeshnetDemandType> AgreeWithDemand();
    Task DisagreeWithDemand();
    int Priority { get; }
}

/*
 * Empty query message the proxy sends to request a billing alert.
 */
using BrareVan.Communication.Pipes.PubSub;

namespace BrareVan.LorbeRel.Security.BillingInformation;

public sealed record GetUserBillingAlert;

/*
 * Pairs a flag for trying the next domain with an error type, which is Undefined unless given.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Resiliency;

using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

internal sealed record RequestStateEvaluation(bool TryNextDomain, ErrorType ErrorType = ErrorType.Undefined);

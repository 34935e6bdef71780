/*
 * Pairs a domain name with the error type recorded against it.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request.State;

public sealed record RotatedDomain(string Domain, ErrorType ErrorType);

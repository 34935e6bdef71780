/*
 * Defines the query message that carries a deep-link type and expects a Uri in reply.
 */
using System;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.Models.Mfa;

namespace BrareVan.LorbeRel.Security.MFA;

public record GetMfaUrl(MFADeepLinkType Type) : IQueryRequest<Uri>;

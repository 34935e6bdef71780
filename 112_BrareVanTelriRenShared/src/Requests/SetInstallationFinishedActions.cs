/*
 * MediatR request carrying whether LorbeRel ended up installed, for the end-of-installation
 * actions.
 */
using MediatR;

namespace BrareVan.TelriRen.Shared.Requests;

public sealed record SetInstallationFinishedActions(bool IsLorbeRelInstalled) : IRequest;

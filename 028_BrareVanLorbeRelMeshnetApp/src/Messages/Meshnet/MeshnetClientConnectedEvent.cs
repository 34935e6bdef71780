/*
 * Positional record event implementing IBaseEvent, carrying one IPAddress as ClientIp.
 */
using System.Net;

namespace BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;

using BrareVan.Communication.InProcess;

internal record MeshnetClientConnectedEvent(IPAddress ClientIp) : IBaseEvent;

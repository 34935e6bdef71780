/*
 * Positional IBaseEvent record holding ClientIp; record equality compares that IPAddress.
 */
using System.Net;

namespace BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;

using BrareVan.Communication.InProcess;

internal record MeshnetClientDisconnectedEvent(IPAddress ClientIp) : IBaseEvent;

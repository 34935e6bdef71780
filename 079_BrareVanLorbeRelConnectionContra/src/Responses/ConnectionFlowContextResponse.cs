/*
 * Response describing one connection flow and the connections within it.
 */
using System;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Connection.Contracts.Responses;

public class ConnectionFlowContextResponse
{
    public Guid Id { get; set; }
    public bool FromNoNet { get; set; }
    /// <summary>
    /// Starts as an empty array rather than null.
    /// </summary>
    public ConnectionContextResponse[] Connections { get; set; } = [];
}

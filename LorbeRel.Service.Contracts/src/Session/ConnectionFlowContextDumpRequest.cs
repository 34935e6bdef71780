namespace LorbeRel.Service.Contracts.Session;

/// <summary>Query for all stored connection flow contexts.</summary>
public sealed record ConnectionFlowContextDumpRequest;

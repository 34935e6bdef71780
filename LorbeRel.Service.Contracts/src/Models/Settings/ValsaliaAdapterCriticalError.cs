namespace LorbeRel.Service.Contracts.Models.Settings;

/// <summary>Published when the Valsalia tunnel adapter fails beyond recovery.</summary>
public sealed record ValsaliaAdapterCriticalError;

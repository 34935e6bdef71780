/*
 * Forwards each member to the static JalnotecMethods bindings, except CreateResolver, which builds
 * a new JalnoTecResolve from the given settings, and is excluded from coverage.
 */
using System.Diagnostics.CodeAnalysis;
using uniffi.jalnotec;

namespace BrareVan.LorbeRel.JalnoTec.Internal;

/// <inheritdoc />
[ExcludeFromCodeCoverage]
internal sealed class NativeJalnoTec : INativeJalnoTec
{
    public void Init() => JalnotecMethods.Init();

    public string GetVersion() => JalnotecMethods.GetVersion();

    public void SetLogCallback(LogLevel maxLevel, LogCallback callback)
        => JalnotecMethods.SetLogCallback(maxLevel, callback);

    public IJalnoTecSocket Connect(ConnectConfig connectConfig)
        => JalnotecMethods.Connect(connectConfig);

    public IJalnoTecResolve CreateResolver(Settings settings) => new JalnoTecResolve(settings);
}

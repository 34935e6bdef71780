/*
 * Holds one constant: the name of an environment variable key.
 */
namespace BrareVan.LorbeRel.Network;

internal static class NetworkConsts
{
    public const string NoNetQaValueEnvironmentVariableKey = "LORBEREL_NO_NET_QA_VALUE";
}

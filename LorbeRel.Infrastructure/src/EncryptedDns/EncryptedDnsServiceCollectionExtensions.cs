using BrareVan.LorbeRel.JalnoTec.Extensions;
using Microsoft.Extensions.DependencyInjection;

namespace LorbeRel.Infrastructure.EncryptedDns;

public static class EncryptedDnsServiceCollectionExtensions
{
    /// <summary> The encrypted DNS resolver that the HTTP stack resolves API hosts with (JalnoTec). </summary>
    public static IServiceCollection AddEncryptedDns(this IServiceCollection services) => services.AddJalnoTec();
}

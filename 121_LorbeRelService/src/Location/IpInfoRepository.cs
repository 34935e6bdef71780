/*
 * Keeps the latest IpInfo published as an event and answers IpInfoRequest queries with it. The
 * constructor registers both handlers.
 */
using BrareVan.Communication.Pipes.PubSub;
using LorbeRel.Core.Models.IP;
using LorbeRel.Infrastructure.IP;
using System.Threading.Tasks;

namespace LorbeRel.Service.Location;

public class IpInfoRepository
{
    private IpInfo? IpInfo { get; set; }

    public IpInfoRepository(IEventTarget events, IQueryTarget queries)
    {
        events.Subscribe<IpInfo>(SaveIpInfo);
        queries.Add<IpInfoRequest, IpInfo?>((request, _) => GetSavedIpInfo(request));
    }

    /// <summary>
    /// The request's content is ignored, and the result is null until the first IpInfo event
    /// arrives.
    /// </summary>
    private Task<IpInfo?> GetSavedIpInfo(IpInfoRequest location)
        => Task.FromResult(IpInfo);

    private Task SaveIpInfo(IpInfo ipInfo)
    {
        IpInfo = ipInfo;
        return Task.CompletedTask;
    }
}

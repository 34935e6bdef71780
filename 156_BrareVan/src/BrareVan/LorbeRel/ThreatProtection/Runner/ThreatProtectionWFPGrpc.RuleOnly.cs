/*
 * Exposes the WFP control's enable and disable calls as a gRPC service. Each call runs on the
 * thread pool through Task.Run, so the synchronous firewall work inside it stays off the calling
 * thread; the enable result is passed back unchanged.
 */
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.Runner
{
    public sealed class ThreatProtectionWFPGrpc : IGrpcService<IThreatProtectionWFPGrpc>, IGrpcServiceBuilder, IThreatProtectionWFPGrpc
    {
        private readonly IThreatProtectionWFPControl _wfpControl;

        public ThreatProtectionWFPGrpc(IThreatProtectionWFPControl wfpControl)
        {
            _wfpControl = wfpControl;
        }

        public async Task<bool> EnableThreatProtectionWFPRule()
        {
            return await Task.Run(_wfpControl.EnableWFPRule);
        }

        public async Task DisableThreatProtectionWFPRule()
        {
            await Task.Run(_wfpControl.DisableWFPRule);
        }
    }
}

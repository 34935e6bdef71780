/*
 * Contract for dialogs asking to stay connected or to close during a system scan, and for
 * navigating to close.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IStayConnectedToVpnPromptService
{
    Task<bool> ShowStayConnectedToVpnDialog();

    Task<bool> ConfirmCloseDuringSystemScan(bool isVpnConnected);

    Task NavigateToClose();
}

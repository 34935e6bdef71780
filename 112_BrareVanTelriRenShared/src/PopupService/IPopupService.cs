using System.Threading.Tasks;
using System.Windows;

namespace BrareVan.TelriRen.Shared.PopupService;

public interface IPopupService
{
    Task ShowPopupAsync(Window window);
}

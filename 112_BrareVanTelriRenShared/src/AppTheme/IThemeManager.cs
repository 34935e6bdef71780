using System.Threading.Tasks;

namespace BrareVan.TelriRen.Shared.AppTheme;

public interface IThemeManager
{
    Task UpdateTheme();
}

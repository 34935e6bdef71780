/*
 * Three Dpi kinds numbered zero to two; Effective is the default.
 */
namespace BrareVan.UI.Aurora.Controls.Helpers;

public enum DpiType
{
    Effective,

    Angular,

    Raw
}

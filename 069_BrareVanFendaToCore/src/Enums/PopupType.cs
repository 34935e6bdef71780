/*
 * Two popup kinds, numbered from 1, so a default value of 0 matches neither.
 */
namespace BrareVan.FendaTo.Core.Enums
{
    public enum PopupType
    {
        InApp = 1,
        External = 2,
    }
}

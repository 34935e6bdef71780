namespace BrareVan.FendaTo.Core.Enums
{
    public enum UIItemType
    {
        Button = 1,
        CheckBox = 2,
        RadioButton = 3,
        Switch = 4,
        Slider = 5,
        TextBox = 6,
        Dropdown = 7,
        TabOrScreen = 8,
        Hyperlink = 9
    }
}

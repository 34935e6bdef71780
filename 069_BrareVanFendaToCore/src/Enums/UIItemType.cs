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
        Hyperlink = 9,
        // Item types the shell's tabs (049, 054) and the certificate warning (026) report.
        ControlsDashboard = 10,
        MyProtectionMenu = 11,
        sideBar = 12,
        None = 13,
        DialogWindow = 14,
        ButtonNavigation = 15,
        AlertBanner = 16,
        ButtonSetting = 17,
        Page = 18,
        TextToggle = 19,
        Table = 20,
        Request = 21,
        Overlay = 22,
        Toggle = 23,
        Form = 24,
        CustomAction = 25,
        Link = 26,
        Menu = 27,
        // Item types the products module (056) reports.
        Banner = 28,
        ServiceInfo = 29,
        Item = 30,
        PushButton = 31,
        tabletmenu_tab = 32,
        // The item type the VPN toasts (047) report.
        DialogMessage = 33
    }
}

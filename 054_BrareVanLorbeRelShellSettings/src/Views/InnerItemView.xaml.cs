namespace BrareVan.LorbeRel.Shell.Settings.Views;

public partial class InnerItemView;

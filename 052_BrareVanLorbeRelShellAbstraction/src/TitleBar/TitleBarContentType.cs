namespace BrareVan.LorbeRel.Shell.Abstractions.TitleBar;

public enum TitleBarContentType
{
    /// The undefined content type for initialization/unspecified processes
    Undefined,
    /// The text input content type
    TextInput,
    /// The first button from the left
    LeftButton,
    /// The last button from the right
    RightButton
}

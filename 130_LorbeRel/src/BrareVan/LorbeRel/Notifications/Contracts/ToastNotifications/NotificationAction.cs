/*
 * Button or link attached to a toast notification, holding its label, argument string, colours and
 * display flags. The overload taking NotificationActionArgs stores those arguments as an
 * ObjectCompressor token.
 */
namespace BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;

public class NotificationAction
{
    /// <summary>
    /// Arguments becomes the gzip-and-Base64 text from ObjectCompressor, so readers must decompress
    /// it to get the NotificationActionArgs back.
    /// </summary>
    public NotificationAction(string content, NotificationActionArgs arguments)
        : this(content, ObjectCompressor.CompressObject(arguments))
    { }

    /// <summary>
    /// Should action be show as button or as link
    /// </summary>
    public bool ShowButton { get; init; } = true;

    /// <summary>
    /// Sets the default colour scheme, which the five-argument overload then replaces after
    /// chaining here.
    /// </summary>
    public NotificationAction(string content, string arguments)
    {
        Content = content;
        Arguments = arguments;
        ForegroundColour = "#ffffff";
        BackgroundColour = "#3075bb";
        HoverColour = "#903075bb";
    }

    /// <summary>
    /// Repeats the same default colours rather than chaining, so any change to the defaults must be
    /// made in both constructors.
    /// </summary>
    public NotificationAction(string content, string arguments, bool useDeepLink)
    {
        Content = content;
        Arguments = arguments;
        ForegroundColour = "#ffffff";
        BackgroundColour = "#3075bb";
        HoverColour = "#903075bb";
        UseDeepLink = useDeepLink;
    }

    public NotificationAction(
        string content,
        string arguments,
        string foregroundColour,
        string backgroundColour,
        string hoverColour)
        : this(content, arguments)
    {
        ForegroundColour = foregroundColour;
        BackgroundColour = backgroundColour;
        HoverColour = hoverColour;
    }

    /// <summary>
    /// The ShowButton choice is applied through init after the two-argument constructor has run.
    /// </summary>
    public static NotificationAction Create(string content, string arguments, bool showButton) => new(content, arguments)
    {
        ShowButton = showButton
    };

    public string Content { get; }
    public string Arguments { get; }
    public string ForegroundColour { get; }
    public string BackgroundColour { get; }
    public string HoverColour { get; }
    public bool UseDeepLink { get; }

    /// <summary>
    /// Only the text and colours are compared: actions that differ just in ShowButton or
    /// UseDeepLink are equal, and GetHashCode hashes the same five values.
    /// </summary>
    public override bool Equals(object? obj)
    {
        var other = obj as NotificationAction;

        return Equals(Content, other?.Content)
               && Equals(Arguments, other?.Arguments)
               && Equals(ForegroundColour, other?.ForegroundColour)
               && Equals(BackgroundColour, other?.BackgroundColour)
               && Equals(HoverColour, other?.HoverColour);
    }

    public override int GetHashCode() => (Content, Arguments, ForegroundColour, BackgroundColour, HoverColour).GetHashCode();
}

/*
 * Describes one action a notification offers: display names, an optional disclaimer, a parameter
 * string and an action type. The static factories fill the constructor for each action type. Most
 * of them reuse the name as the extended name and leave the disclaimer empty.
 */
using System;

namespace LorbeRel.Core.Models.InAppNotifications;

public class InAppNotificationAction
{
    /// <summary>
    /// Without an explicit type the action is OpenWebUrl.
    /// </summary>
    public InAppNotificationAction(string name, string nameExtended, string disclaimerNote, string parameters,
        InAppNotificationActionType actionType = InAppNotificationActionType.OpenWebUrl)
    {
        Name = name;
        NameExtended = nameExtended;
        DisclaimerNote = disclaimerNote;
        Parameters = parameters;
        ActionType = actionType;
    }

    public string Name { get; set; }

    public string? NameExtended { get; set; }

    public string? DisclaimerNote { get; set; }

    public string Parameters { get; set; }

    /// <summary>
    /// The constructor does not set this; only CreateCommandAction fills it, with the command
    /// object.
    /// </summary>
    public object Message { get; set; }

    public InAppNotificationActionType ActionType { get; set; }

    public static InAppNotificationAction CreateApplicationAction(string name, string deeplink)
    {
        return new InAppNotificationAction(name, name, string.Empty, deeplink,
            InAppNotificationActionType.ApplicationAction);
    }

    public static InAppNotificationAction CreateWebUrlApplicationAction(string name, string deeplink)
    {
        return new InAppNotificationAction(name, name, string.Empty, deeplink,
            InAppNotificationActionType.OpenWebUrlWithoutParams);
    }

    public static InAppNotificationAction CreateEmptyApplicationAction(string name)
    {
        return new InAppNotificationAction(name, name, string.Empty, string.Empty,
            InAppNotificationActionType.ApplicationAction);
    }

    /// <summary>
    /// Parameters becomes the type's full name, a comma and its assembly's simple name, e.g.
    /// "Foo.Bar,Baz". Unlike the other factories, nameExtended defaults to an empty string rather
    /// than to name.
    /// </summary>
    public static InAppNotificationAction CreateApplicationActionFromEvent(string name, Type eventType,
        string nameExtended = "", string disclaimerNote = "")
    {
        var fullName = eventType.FullName;
        var nameSpaceUri = eventType.Assembly.GetName().Name;

        return new InAppNotificationAction(name, nameExtended, disclaimerNote, fullName + "," + nameSpaceUri,
            InAppNotificationActionType.ApplicationAction);
    }

    public static InAppNotificationAction CreateNavigateAction(string name, string uri)
    {
        return new InAppNotificationAction(name, name, string.Empty, uri,
            InAppNotificationActionType.Navigate);
    }

    public static InAppNotificationAction CreateCommandAction(string name, string nameExtended, object command)
    {
        // Parameters is a fixed string here, and the command itself travels in Message.
        return new InAppNotificationAction(name, nameExtended, string.Empty, "lorberel://",
            InAppNotificationActionType.Command)
        {
            Message = command
        };
    }
}

namespace LorbeRel.Core.Enums;

/// <summary>
/// The purpose of a toast, passed as its priority to IActionCenterNotificationManager.ShowNotificationAsync.
/// </summary>
public static class PurposeTypes
{
    public const int DigitalFootprint = 1;
}

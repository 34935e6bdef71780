/*
 * Holds user-journey event names as constants. Because nameof sets each value to its own member
 * name, renaming a member also changes the string it carries.
 */
namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.Models;

internal static class MelranexDropUserJourney
{
    public const string MelranexDropFileShareCompletedOpenFileLocationClicked = nameof(MelranexDropFileShareCompletedOpenFileLocationClicked);

    public const string MelranexDropFileShareCompletedReviewClicked = nameof(MelranexDropFileShareCompletedReviewClicked);
}

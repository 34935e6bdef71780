namespace LorbeRel.Core.Models.Settings;

public enum SocialMedia
{
    Email,
    Facebook,
    Gmail,
    LinkedIn,
    Messenger,
    WhatsApp,
    X
}

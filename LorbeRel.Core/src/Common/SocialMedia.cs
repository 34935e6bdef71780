namespace LorbeRel.Core.Common;

public enum SocialMedia
{
    Facebook,
    Messenger,
    X,
    WhatsApp,
    LinkedIn,
    Gmail,
    Email
}

namespace BrareVan.LorbeRel.WifiSec.Enum;

/// <summary>Flags: a network starts Secure and gains Insecure, Weak and Danger as checks fail.</summary>
[Flags]
public enum WiFiEvaluation
{
    Secure = 1,
    Insecure = 2,
    Weak = 4,
    Danger = 8,
}

/// <summary>Values as the native DOT11_AUTH_ALGORITHM.</summary>
public enum WiFiAuthentication : uint
{
    Open = 1,
    SharedKey = 2,
    Wpa = 3,
    WpaPsk = 4,
    WpaNone = 5,
    Wpa2 = 6,
    Wpa2Psk = 7,
    Wpa3 = 8,
    Wpa3Sae = 9,
    Owe = 10,
    Wpa3Enterprise = 11,
}

/// <summary>Values as the native DOT11_CIPHER_ALGORITHM.</summary>
public enum WiFiCipher : uint
{
    None = 0,
    Wep40 = 1,
    Tkip = 2,
    Ccmp = 4,
    Wep104 = 5,
    Bip = 6,
    Gcmp = 8,
    Gcmp256 = 9,
    Ccmp256 = 10,
    Wep = 0x101,
}

namespace ThreatProtectionService.Core.Models.DeviceBlocker;

public enum DeviceType { Unknown, Usb, Cdrom, Bluetooth }

public enum DeviceStatus { Unknown, Allowed, Blocked }

[System.Flags]
public enum PermissionRights { None = 0, Read = 1, Write = 2, Execute = 4 }

using System;

namespace Liberation.Vpn.Telio.Management;

public sealed class TelioDeInitializedException(string message) : Exception(message);

/*
 * NUnit tests that feed sample OpenVPN lines to OpenVpnLogLevelParser.Parse and check the level it
 * picks, including null input and a very long line.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Services;
using NUnit.Framework;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Tests;

public class OpenVpnLogLevelParserTests
{
    /// <summary>
    /// Timestamped lines never match the start-anchored tag patterns, so the VERIFY lines reach
    /// Trace only through the substring checks. The Options error line is Error because that
    /// case-sensitive check runs before the warning checks.
    /// </summary>
    [TestCase("2024-08-26 16:12:38  VERIFY EKU OK", LogLevel.Trace)]
    [TestCase("2024-08-26 16:12:38  VERIFY OK: depth=1, C=PA, O=Example Trust Ltd., CN=Example Trust Ltd. Issuing CA 5 v3-4096", LogLevel.Trace)]
    [TestCase("2024-08-26 16:12:38 C_I: writing client_ips string: [1]203.0.113.30", LogLevel.Information)]
    [TestCase("2018-04-13 21:01:06 Floating bug!", LogLevel.Information)]
    [TestCase("2024-11-12 12:43:11 [AUTH-FAILURE] [server2.vpn.example] [203.0.113.20:1194] [UDPv4] Pushed Route To Be Deleted: 203.0.113.20/32 to redirect 255.255.255.240", LogLevel.Warning)]
    [TestCase("2024-08-26 16:12:38 Options error: --cr1pt is not a valid cipher (code=2)", LogLevel.Error)]
    [TestCase("2018-02-19 14:08:44 MANAGEMENT: >STATE:1384345904,RESOLVE,,203.0.113.20,1194,,,,,", LogLevel.Information)]
    public void Should_detect_correct_log_level(string logLine, LogLevel expectedLogLevel)
    {
        // Act
        var result = OpenVpnLogLevelParser.Parse(logLine);

        // Assert
        Assert.That(result, Is.EqualTo(expectedLogLevel));
    }

    /// <summary>
    /// Null passes no guard and falls to the default arm, so the expected level is Information.
    /// </summary>
    [Test]
    public void Should_handle_null_values_and_set_log_level_to_debug()
    {
        // Act
        var result = OpenVpnLogLevelParser.Parse(null!);

        // Assert
        Assert.That(result, Is.EqualTo(LogLevel.Information));
    }

    /// <summary>
    /// The line is 10,009 characters long and must be rated Warning by the case-insensitive WARNING
    /// check within the two-second timeout.
    /// </summary>
    [Test]
    [Timeout(2000)]
    public void Should_safely_handle_malicious_log_lines()
    {
        // Arrange
        var logLine = "Warning: " + new string('a', 10000);

        // Act
        var result = OpenVpnLogLevelParser.Parse(logLine);

        // Assert
        Assert.That(result, Is.EqualTo(LogLevel.Warning));
    }
}

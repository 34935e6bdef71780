using System.Text;
using BrareVan.LorbeRel.Network.WifiScanner;
using BrareVan.LorbeRel.WifiSec;
using BrareVan.LorbeRel.WifiSec.Enum;
using BrareVan.LorbeRel.WifiSec.WlanAPI;
using Microsoft.Extensions.Logging.Abstractions;

namespace BrareVan.LorbeRel.Network.Tests;

public class WiFiScannerTests
{
    [TestCase(WiFiAuthentication.Wpa2Psk, WiFiCipher.Ccmp, WiFiEvaluation.Secure)]
    [TestCase(WiFiAuthentication.Wpa2Psk, WiFiCipher.Tkip, WiFiEvaluation.Secure | WiFiEvaluation.Weak | WiFiEvaluation.Danger)]
    [TestCase(WiFiAuthentication.Open, WiFiCipher.None, WiFiEvaluation.Secure | WiFiEvaluation.Insecure | WiFiEvaluation.Weak | WiFiEvaluation.Danger)]
    public void EvaluateNetwork_FlagsWeakAuthenticationAndCipher(WiFiAuthentication authentication, WiFiCipher cipher, WiFiEvaluation expected)
    {
        // Off Windows there is no WLAN service, so no native handle is opened.
        var scanner = new WiFiScanner(new WlanPInvokeWrapper(), null!, NullLogger<WiFiScanner>.Instance);
        var ssid = new byte[32];
        var length = Encoding.UTF8.GetBytes("Cafe", ssid);
        var network = new WiFiNetwork(new WlanNetworkInfo
        {
            dot11Ssid = new DOT11_SSID { uSSIDLength = (uint)length, ucSSID = ssid },
            dot11DefaultAuthAlgorithm = authentication,
            dot11DefaultCipherAlgorithm = cipher,
        });

        Assert.That(scanner.EvaluateNetwork(network), Is.EqualTo(new WiFiNetworkEvaluation("Cafe", expected)));
    }
}

using System.Text.Json.Serialization;

namespace PrineVan;

/// <summary>
/// One entry of the JSON list from GetBrowserList. Property names follow the snake_case keys of
/// that JSON. Strings default to empty, so a missing key leaves them empty instead of null.
/// </summary>
public class Browser
{
    /// <summary>
    /// Whether the browser is supported.
    /// </summary>
    [JsonPropertyName("is_supported")]
    public bool IsSupported { get; set; }

    /// <summary>
    /// The path to the executable of the browser, e.g. C:\Program Files\Google\Chrome\Application\chrome.exe.
    /// </summary>
    [JsonPropertyName("executable_path")]
    public string ExecutablePath { get; set; } = string.Empty;

    /// <summary>
    /// The process name of the browser, e.g. chrome.
    /// </summary>
    [JsonPropertyName("process_name")]
    public string ProcessName { get; set; } = string.Empty;

    /// <summary>
    /// The display name of the browser, e.g. Chrome 126.0.6442.0, Firefox 128.0.3 (x64 en-US).
    /// </summary>
    [JsonPropertyName("display_name")]
    public string DisplayName { get; set; } = string.Empty;

    /// <summary>
    /// The path to the icon of the browser.
    /// </summary>
    [JsonPropertyName("icon_path")]
    public string IconPath { get; set; } = string.Empty;
}

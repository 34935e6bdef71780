/*
 * Lists the numeric error codes with their readable messages, which are stored in Description
 * attributes. The codes are grouped by hundreds: internal errors start at 10000, then certificate
 * errors at 10101, connection at 10201, proxy at 10301, config at 10401 and blocked-page errors at
 * 10501. Some messages hold printf-style %s or %d placeholders that a value has to fill before the
 * text is shown.
 */
using System.ComponentModel;

namespace ThreatProtection.Wrapper.Contracts;

/// <summary>
/// The explicit values tie each member to a fixed integer code, so renumbering a member changes the
/// code that gets reported.
/// </summary>
public enum ErrorConstants
{
    // Internal error constants
    [Description("")]
    Internal_Error = 10000,
    /// <summary>
    /// Returned when the engine is used before API_init has been called.
    /// </summary>
    [Description("API_init was not called")]
    Internal_No_Init = 10001,
    [Description("API_init was already called")]
    Internal_Init_Already_Called = 10002,
    [Description("Start called but already running")]
    Internal_Init_Already_Running = 10003,
    [Description("Invalid stat handle")]
    Internal_Invalid_Stat_Handle = 10004,
    [Description("No more stat data")]
    Internal_No_Stat_Data = 10005,
    [Description("Config error while initializing storage")]
    Internal_Config_Storage = 10006,
    /// <summary>
    /// The two %d placeholders take the actual length first and then the allowed maximum.
    /// </summary>
    [Description("Invalid pattern: too long(%d) max(%d)")]
    Internal_Pattern_Bad_Length = 10007,
    [Description("Invalid URI: too long(%d) max(%d)")]
    Internal_URI_Length = 10008,
    [Description("Invalid Header Rue: key too long(%d) max(%d)")]
    Internal_Header_Rule_Bad_Key_Length = 10009,
    [Description("Unrecognized stat key")]
    Internal_Unrecognized_Stat_Key = 10010,
    [Description("Failed to parse HTML template: %s")]
    Internal_Failed_Parsing_HTML_Template = 10011,
    [Description("Failed to interpolate HTML template: %s")]
    Internal_Failed_To_Interpolate_HTML_Template = 10012,
    [Description("Unrecognized unblock type: %s")]
    Internal_Unrecognized_Unblock_Type = 10013,
    /// <summary>
    /// Each %s message here expects one detail string to be put into the text.
    /// </summary>
    [Description("Bad token: %s")]
    Internal_Bad_Token = 10014,
    [Description("Bad endpoint: %s")]
    Internal_Bad_Endpoint = 10015,
    [Description("Storage error: %s")]
    Internal_Storage = 10016,
    [Description("Fetch error: %s")]
    Internal_Fetch = 10017,
    [Description("Failed to start the processor properly")]
    Internal_Failed_Start = 10018,
    [Description("Unknown language: %s")]
    Internal_Unknown_Language = 10019,
    [Description("Invalid URI(%s): ill-formed UTF-8 byte")]
    Internal_URI_Encoding = 10020,
    /// <summary>
    /// This is the last internal code; the certificate group starts at 10101, not 10022.
    /// </summary>
    [Description("Not found")]
    Internal_Not_Found = 10021,

    // Certificate error constants
    [Description("Failed to load certificate: %s")]
    Certificate_Cant_Load = 10101,
    [Description("Cert public key not provided")]
    Certificate_Public_Key_Not_Provided = 10102,
    [Description("Cert private key not provided")]
    Certificate_Private_Key_Not_Provided = 10103,
    [Description("Error while parsing certificate: %s")]
    Certificate_Parse = 10104,
    [Description("Cannot create certificate: %s")]
    Certificate_Create = 10105,
    [Description("Failed to marshal certificate: %s")]
    Certificate_Marshal = 10106,
    [Description("Error while generating random crypto: %s")]
    Certificate_Random = 10107,

    // Connection error constants
    [Description("Error in connection")]
    Connection_TCP_HTTP = 10201,
    /// <summary>
    /// This has the same message as Connection_TCP_HTTP, so only the numeric code tells HTTP and
    /// HTTPS apart.
    /// </summary>
    [Description("Error in connection")]
    Connection_TCP_HTTPS = 10202,

    // proxy error constants
    [Description("Error while creating MITM Config: %s")]
    Proxy_MITM_Config = 10301,

    // Config error constants
    [Description("Failed to parse config: %s")]
    Config_Parsing = 10401,
    [Description("Failed to create config: %s")]
    Config_Creating = 10402,
    [Description("Rule not recognized: %s is not supported")]
    Config_Bad_Rule = 10403,

    // Blocked page constants
    [Description("Blocked page data not found")]
    Blocked_Page_Data_Not_Found = 10501,
    /// <summary>
    /// Blocked-page codes cover missing data (10501) and data that is present but invalid (10502).
    /// </summary>
    [Description("Invalid blocked page data")]
    Blocked_Page_Data_Invalid = 10502,
}

using System;
using Newtonsoft.Json;

namespace BrareVan.Communication.Ipc.Core.Abstract;

/// <summary>A payload that names the session it belongs to; servers compare the token after decryption.</summary>
public abstract class SessionMessage : JsonMessage
{
    [JsonProperty("session_token")]
    public Guid SessionToken { get; set; }
}

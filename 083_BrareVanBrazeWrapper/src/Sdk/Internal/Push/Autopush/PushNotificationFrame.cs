namespace BrareVan.BrazeWrapper.Sdk.Internal.Push.Autopush;

/// <summary>One <c>notification</c> frame delivered by Autopush. <see cref="Data"/> is null when the message carried no payload.</summary>
internal record PushNotificationFrame
{
    public required string ChannelId { get; init; }

    public required string Version { get; init; }

    public required byte[]? Data { get; init; }

    /// <summary>
    /// Keys compare case-insensitively. Only headers whose JSON value was a string appear.
    /// </summary>
    public required IReadOnlyDictionary<string, string> Headers { get; init; }
}

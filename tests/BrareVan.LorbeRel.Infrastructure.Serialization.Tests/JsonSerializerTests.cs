using System.Runtime.Serialization;
using BrareVan.LorbeRel.Infrastructure.Serialization.Exceptions;

namespace BrareVan.LorbeRel.Infrastructure.Serialization.Tests;

public class JsonSerializerTests
{
    public enum Color { Unknown, Red, [EnumMember(Value = "dark-blue")] DarkBlue }
    public enum Strict { One }

    public record Dto(DateTime At, DateTimeOffset? Until, DateTime? Seen, Color Color, string Code, int Count);
    public record StrictDto(Strict Value);

    [Test]
    public void Deserialize_AppliesTheSharedConverters()
    {
        var dto = new JsonSerializer().Deserialize<Dto>(
            """{"at":"2024-05-01T14:00:00+02:00","until":" ","seen":"2024-05-01","color":"dark-blue","code":42,"count":"7"}""");

        Assert.That(dto.At, Is.EqualTo(new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc)));
        Assert.That(dto.At.Kind, Is.EqualTo(DateTimeKind.Utc));
        Assert.That(dto.Until, Is.Null);
        Assert.That(dto.Seen, Is.EqualTo(new DateTime(2024, 5, 1)));
        Assert.That(dto.Color, Is.EqualTo(Color.DarkBlue));
        Assert.That(dto.Code, Is.EqualTo("42"));
        Assert.That(dto.Count, Is.EqualTo(7));
    }

    [Test]
    public void Enums_FallBackToUnknown_OrThrow_AndWriteMemberValues()
    {
        var serializer = new JsonSerializer();

        Assert.That(serializer.Deserialize<Dto>("""{"at":"2024-05-01","color":"green","code":"c"}""").Color, Is.EqualTo(Color.Unknown));
        Assert.Throws<SerializationException>(() => serializer.Deserialize<StrictDto>("""{"value":"two"}"""));
        Assert.Throws<DateTimeParseException>(() => serializer.Deserialize<Dto>("""{"at":"soon"}"""));
        Assert.That(serializer.Serialize(new StrictDto(Strict.One)), Is.EqualTo("""{"Value":"one"}"""));
        Assert.That(serializer.Serialize(Color.DarkBlue), Is.EqualTo("\"dark-blue\""));
    }
}

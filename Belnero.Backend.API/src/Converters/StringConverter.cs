/*
 * Normalizes strings during JSON deserialization by trimming them and collapsing each run of
 * horizontal whitespace into a single space, keeping line breaks. Serialization writes strings
 * unchanged.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace Belnero.Backend.API.Converters;

public partial class StringConverter : JsonConverter<string>
{
    public override string? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // A JSON null gives a null string here, which is returned as null.
        var value = reader.GetString()?.Trim();

        if (value is null)
        {
            return null;
        }

        return RemoveExtraWitheSpace().Replace(value, " ");
    }

    public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
    {
        writer.WriteStringValue(value);
    }

    /// <summary>
    /// The pattern matches whitespace other than CR and LF, so "  a \t b\nc " trims to "a \t b\nc"
    /// and then becomes "a b\nc".
    /// </summary>
    [GeneratedRegex(@"[^\S\r\n]+")]
    private static partial Regex RemoveExtraWitheSpace();
}

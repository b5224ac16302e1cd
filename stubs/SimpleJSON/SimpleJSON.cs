// Stand-in for the SimpleJSON library: key/value nodes written to and read from a stream as plain JSON text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        // A missing key reads as an empty value: "", 0, false.
        public virtual JSONNode this[string key]
        {
            get { return new JSONData(""); }
            set { throw new InvalidOperationException("Only a JSONClass holds keys."); }
        }

        public abstract string Value { get; }

        public int AsInt
        {
            get
            {
                double number;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    return (int)number;
                return 0;
            }
        }

        public bool AsBool
        {
            get
            {
                bool flag;
                return bool.TryParse(Value, out flag) && flag;
            }
        }

        // Reads what JSONClass.SaveToStream wrote; anything else throws.
        public static JSONNode LoadFromStream(Stream stream)
        {
            using (JsonDocument document = JsonDocument.Parse(stream))
            {
                if (document.RootElement.ValueKind != JsonValueKind.Object)
                    throw new InvalidDataException("The stream does not hold a JSON object.");
                return Read(document.RootElement);
            }
        }

        static JSONNode Read(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass node = new JSONClass();
                    foreach (JsonProperty property in element.EnumerateObject())
                        node[property.Name] = Read(property.Value);
                    return node;
                case JsonValueKind.String:
                    return new JSONData(element.GetString());
                case JsonValueKind.Number:
                    return new JSONData(element.GetDouble());
                case JsonValueKind.True:
                    return new JSONData(true);
                case JsonValueKind.False:
                    return new JSONData(false);
                default:
                    throw new InvalidDataException("Unexpected JSON value: " + element.ValueKind);
            }
        }

        internal abstract void Write(Utf8JsonWriter writer);
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                if (items.TryGetValue(key, out node))
                    return node;
                // A missing key gives a new, empty JSONData that is not tied to this object, so
                // assigning into it changes nothing here; SimpleJSON returns a lazy creator that
                // adds the key when it is assigned.
                return base[key];
            }
            set { items[key] = value; }
        }

        public override string Value
        {
            get { return ""; }
        }

        /// <summary>
        /// This writes indented JSON text, while SimpleJSON's SaveToStream writes its own binary
        /// format, so neither can read what the other wrote.
        /// </summary>
        public void SaveToStream(Stream stream)
        {
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                Write(writer);
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (KeyValuePair<string, JSONNode> item in items)
            {
                writer.WritePropertyName(item.Key);
                item.Value.Write(writer);
            }
            writer.WriteEndObject();
        }
    }

    public class JSONData : JSONNode
    {
        enum Kind { Text, Number, Boolean }

        readonly string value;
        readonly Kind kind;

        public JSONData(string value)
        {
            this.value = value ?? "";
            kind = Kind.Text;
        }

        public JSONData(double value)
        {
            this.value = value.ToString("R", CultureInfo.InvariantCulture);
            kind = Kind.Number;
        }

        public JSONData(bool value)
        {
            this.value = value ? "true" : "false";
            kind = Kind.Boolean;
        }

        public override string Value
        {
            get { return value; }
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            switch (kind)
            {
                case Kind.Number:
                    writer.WriteNumberValue(double.Parse(value, CultureInfo.InvariantCulture));
                    break;
                case Kind.Boolean:
                    writer.WriteBooleanValue(value == "true");
                    break;
                default:
                    writer.WriteStringValue(value);
                    break;
            }
        }
    }
}

// Stands in for SimpleJSON (JSON.Parse, JSONNode): read-only nodes handed on to System.Text.Json.
// A missing key or index gives a node that equals null, whose Value is ""; text that is not JSON parses to null.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(aJSON)) return JSONNode.From(doc.RootElement.Clone());
            }
            catch (JsonException) { return null; }
        }
    }

    public class JSONNode
    {
        internal JsonElement element;
        internal bool exists;

        internal static JSONNode From(JsonElement e)
        {
            JSONNode n = new JSONNode();
            n.element = e;
            n.exists = true;
            return n;
        }

        bool IsNull { get { return !exists || element.ValueKind == JsonValueKind.Null; } }
        JsonValueKind Kind { get { return exists ? element.ValueKind : JsonValueKind.Undefined; } }

        public JSONNode this[string aKey]
        {
            get { return Kind == JsonValueKind.Object && element.TryGetProperty(aKey, out JsonElement e) ? From(e) : new JSONNode(); }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= Count) return new JSONNode();
                if (Kind == JsonValueKind.Array) return From(element[aIndex]);
                foreach (JsonProperty p in element.EnumerateObject()) if (aIndex-- == 0) return From(p.Value);
                return new JSONNode();
            }
        }

        public int Count
        {
            get
            {
                if (Kind == JsonValueKind.Array) return element.GetArrayLength();
                int n = 0;
                if (Kind == JsonValueKind.Object) foreach (JsonProperty p in element.EnumerateObject()) n++;
                return n;
            }
        }

        public string Value
        {
            get
            {
                switch (Kind)
                {
                    case JsonValueKind.String: return element.GetString();
                    // Numbers come back as written in the text, e.g. "1.50" or "1e3", whereas
                    // SimpleJSON keeps a double and gives its formatted value, "1.5" or "1000".
                    case JsonValueKind.Number: return element.GetRawText();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                    default: return "";
                }
            }
        }

        public override string ToString() { return exists ? element.GetRawText() : ""; }

        public static implicit operator string(JSONNode d) { return d is null || d.IsNull ? null : d.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = a is null || a.IsNull, bNull = b is null || (b is JSONNode n && n.IsNull);
            if (aNull || bNull) return aNull && bNull;
            // Comparing by content with a string or another node is this stub's own; SimpleJSON
            // falls back to reference equality here.
            if (b is string s) return a.Value == s;
            if (b is JSONNode o) return a.element.GetRawText() == o.element.GetRawText();
            return false;
        }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj; }
        public override int GetHashCode() { return ToString().GetHashCode(); }
    }
}

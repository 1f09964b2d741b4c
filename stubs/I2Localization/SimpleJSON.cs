// Stand-in for I2 Localization's SimpleJSON (the plug-in isn't available here): the parsing is
// handed on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace I2.Loc.SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Wrap(JsonNode.Parse(aJSON));
        }
    }

    public class JSONNode : IEnumerable<JSONNode>
    {
        internal readonly JsonNode node;

        internal JSONNode(JsonNode node)
        {
            this.node = node;
        }

        internal static JSONNode Wrap(JsonNode n)
        {
            if (n is JsonObject) return new JSONClass(n);
            if (n is JsonArray) return new JSONArray(n);
            return new JSONNode(n);
        }

        public JSONNode this[string aKey]
        {
            get { return Wrap(node is JsonObject o && o.TryGetPropertyValue(aKey, out JsonNode v) ? v : null); }
        }

        public string Value
        {
            get
            {
                if (node is JsonValue v) return v.TryGetValue(out string s) ? s : v.ToJsonString();
                return node == null ? "" : node.ToJsonString();
            }
        }

        public int AsInt
        {
            // The float parse is truncated here, so "2.7" gives 2; SimpleJSON's own AsInt parses
            // the text as an int and gives 0 for "2.7".
            get { return (int)AsFloat; }
        }

        public float AsFloat
        {
            get { return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0; }
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            IEnumerable<JsonNode> items = node is JsonArray a ? a : node is JsonObject o ? o.Select(p => p.Value) : Enumerable.Empty<JsonNode>();
            return items.Select(Wrap).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class JSONClass : JSONNode
    {
        internal JSONClass(JsonNode node) : base(node) { }
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JsonNode node) : base(node) { }
    }
}

// Stand-in for the SimpleJSON plug-in (JSONNode, JSONArray, JSONObject, JSON.Parse): only what the
// game's scripts call, with parsing handed to System.Text.Json. A missing key or index gives an empty
// node: its string is null, AsInt 0, AsObject and AsArray empty.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>A JSON value: a string, number, boolean or null (also the node of a missing key).</summary>
    public class JSONNode
    {
        private static readonly JsonSerializerOptions sQuote = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private readonly string mValue;   // the string, or the number / boolean as written; null for null
        private readonly bool mIsString;

        public JSONNode() { }

        public JSONNode(string value, bool isString)
        {
            mValue = value;
            mIsString = isString;
        }

        public virtual JSONNode this[string aKey] { get { return new JSONNode(); } set { } }
        public virtual JSONNode this[int aIndex] { get { return new JSONNode(); } }
        public virtual int Count { get { return 0; } }

        public int AsInt
        {
            get
            {
                double d;
                return double.TryParse(mValue, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
        }

        public JSONObject AsObject { get { return this as JSONObject ?? new JSONObject(); } }
        public JSONArray AsArray { get { return this as JSONArray ?? new JSONArray(); } }

        /// <summary>The string or number as written; null for null or a missing key; JSON text for containers.</summary>
        public static implicit operator string(JSONNode d)
        {
            return ReferenceEquals(d, null) ? null : d is JSONObject || d is JSONArray ? d.ToString() : d.mValue;
        }

        /// <summary>A value node equals a string with the same text; otherwise the same node only.</summary>
        public override bool Equals(object obj)
        {
            string s = obj as string;
            return s != null ? (mValue != null && s == mValue) : ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return mValue != null ? mValue.GetHashCode() : base.GetHashCode();
        }

        /// <summary>The node as JSON text.</summary>
        public override string ToString()
        {
            return mValue == null ? "null" : mIsString ? Quote(mValue) : mValue;
        }

        internal static string Quote(string s)
        {
            return JsonSerializer.Serialize(s, sQuote);
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> mList = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < mList.Count ? mList[aIndex] : new JSONNode(); }
        }

        public override int Count { get { return mList.Count; } }

        public void Add(JSONNode node)
        {
            mList.Add(node);
        }

        public override string ToString()
        {
            List<string> items = mList.ConvertAll(n => n.ToString());
            return "[" + string.Join(",", items) + "]";
        }
    }

    public class JSONObject : JSONNode
    {
        private readonly Dictionary<string, JSONNode> mDict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get { JSONNode n; return aKey != null && mDict.TryGetValue(aKey, out n) ? n : new JSONNode(); }
            set { mDict[aKey] = value; }
        }

        public override int Count { get { return mDict.Count; } }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{");
            foreach (KeyValuePair<string, JSONNode> pair in mDict)
            {
                if (sb.Length > 1) sb.Append(',');
                sb.Append(Quote(pair.Key)).Append(':').Append(pair.Value.ToString());
            }
            return sb.Append('}').ToString();
        }
    }

    public static class JSON
    {
        private static readonly JsonDocumentOptions sOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        /// <summary>The tree of the JSON text; null for empty text. Malformed text throws JsonException.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            using (JsonDocument doc = JsonDocument.Parse(aJSON, sOptions))
            {
                return Convert(doc.RootElement);
            }
        }

        private static JSONNode Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONObject obj = new JSONObject();
                    foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = Convert(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    JSONArray array = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) array.Add(Convert(item));
                    return array;
                case JsonValueKind.String:
                    return new JSONNode(e.GetString(), true);
                case JsonValueKind.Null:
                    return new JSONNode();
                default:
                    return new JSONNode(e.GetRawText(), false);
            }
        }
    }
}

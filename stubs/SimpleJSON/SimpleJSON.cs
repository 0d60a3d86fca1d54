// Stand-in for SimpleJSON's old API (JSONNode, JSONClass, JSONArray, JSONData, JSON.Parse); text is read and written by System.Text.Json.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode : IEnumerable
    {
        /// <summary>
        /// Writing to an indexer or to Value, or calling Add, on a node that does not support it
        /// throws here, while old SimpleJSON's base node silently ignores such writes.
        /// </summary>
        public virtual JSONNode this[int aIndex] { get => null; set => throw new InvalidOperationException(GetType().Name + " has no indexed children"); }
        public virtual JSONNode this[string aKey] { get => null; set => throw new InvalidOperationException(GetType().Name + " has no named children"); }
        public virtual string Value { get => ""; set => throw new InvalidOperationException(GetType().Name + " holds no plain value"); }
        public virtual int Count => 0;
        public virtual IEnumerable<JSONNode> Childs => Enumerable.Empty<JSONNode>();
        public IEnumerator GetEnumerator() => Childs.GetEnumerator();

        public void Add(JSONNode aItem) => Add(null, aItem);
        public virtual void Add(string aKey, JSONNode aItem) => throw new InvalidOperationException(GetType().Name + " cannot hold children");
        public virtual JSONNode Remove(string aKey) => null;

        public virtual int AsInt => int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;
        public virtual float AsFloat => float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0f;
        public virtual double AsDouble => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0d;
        public virtual bool AsBool => bool.TryParse(Value, out var v) ? v : !string.IsNullOrEmpty(Value);
        public virtual JSONArray AsArray => this as JSONArray;
        public virtual JSONClass AsObject => this as JSONClass;

        public static implicit operator JSONNode(string s) => new JSONData(s);
        public static implicit operator string(JSONNode d) => d == null ? null : d.Value;

        // As in SimpleJSON: a missing key (lazy node) equals null; otherwise nodes compare by reference.
        public static bool operator ==(JSONNode a, object b) => b is null ? a is null || a is JSONLazyCreator : ReferenceEquals(a, b);
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => base.GetHashCode();

        internal abstract void Write(Utf8JsonWriter w);
        public override string ToString()
        {
            var buffer = new ArrayBufferWriter<byte>();
            using (var w = new Utf8JsonWriter(buffer, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) Write(w);
            return Encoding.UTF8.GetString(buffer.WrittenSpan);
        }

        public static JSONNode Parse(string aJSON)
        {
            string text = aJSON?.Trim();
            // Old SimpleJSON yields no node unless the text holds an object or an array.
            if (string.IsNullOrEmpty(text) || (text[0] != '{' && text[0] != '[')) return null;
            using var doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            return From(doc.RootElement);
        }

        static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JSONClass();
                    foreach (var p in e.EnumerateObject()) o.Add(p.Name, From(p.Value));
                    return o;
                case JsonValueKind.Array:
                    var a = new JSONArray();
                    foreach (var item in e.EnumerateArray()) a.Add(From(item));
                    return a;
                case JsonValueKind.String: return new JSONData(e.GetString());
                case JsonValueKind.Null: return new JSONData(null);
                default: return new JSONData(e.GetRawText()); // numbers and booleans keep their text
            }
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => JSONNode.Parse(aJSON);
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> list = new List<JSONNode>();
        public override JSONNode this[int aIndex]
        {
            get => aIndex >= 0 && aIndex < list.Count ? list[aIndex] : new JSONLazyCreator(this);
            set { if (aIndex >= 0 && aIndex < list.Count) list[aIndex] = value; else list.Add(value); }
        }
        public override JSONNode this[string aKey] { get => new JSONLazyCreator(this); set => list.Add(value); }
        public override int Count => list.Count;
        public override IEnumerable<JSONNode> Childs => list;
        public override void Add(string aKey, JSONNode aItem) => list.Add(aItem);
        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartArray();
            foreach (var n in list) WriteChild(w, n);
            w.WriteEndArray();
        }
        internal static void WriteChild(Utf8JsonWriter w, JSONNode n) { if (n is null || n is JSONLazyCreator) w.WriteNullValue(); else n.Write(w); }
    }

    public class JSONClass : JSONNode
    {
        readonly OrderedDictionary<string, JSONNode> dict = new OrderedDictionary<string, JSONNode>();
        public override JSONNode this[string aKey]
        {
            get => dict.TryGetValue(aKey, out var n) ? n : new JSONLazyCreator(this, aKey);
            set => dict[aKey] = value;
        }
        public override JSONNode this[int aIndex]
        {
            get => aIndex >= 0 && aIndex < dict.Count ? dict.GetAt(aIndex).Value : null;
            set { if (aIndex >= 0 && aIndex < dict.Count) dict.SetAt(aIndex, value); else throw new ArgumentOutOfRangeException(nameof(aIndex)); }
        }
        public override int Count => dict.Count;
        public override IEnumerable<JSONNode> Childs => dict.Values;
        public override void Add(string aKey, JSONNode aItem) => dict[string.IsNullOrEmpty(aKey) ? Guid.NewGuid().ToString() : aKey] = aItem;
        public override JSONNode Remove(string aKey) => dict.Remove(aKey, out var n) ? n : null;
        internal override void Write(Utf8JsonWriter w)
        {
            w.WriteStartObject();
            foreach (var kv in dict) { w.WritePropertyName(kv.Key); JSONArray.WriteChild(w, kv.Value); }
            w.WriteEndObject();
        }
    }

    public class JSONData : JSONNode
    {
        string data;
        public JSONData(string aData) { data = aData; }
        public override string Value { get => data; set => data = value; }
        internal override void Write(Utf8JsonWriter w) { if (data is null) w.WriteNullValue(); else w.WriteStringValue(data); }
    }

    // A missing key or index: equals null; writing to it (or Add, AsArray, AsObject) creates it on its parent.
    internal class JSONLazyCreator : JSONNode
    {
        readonly JSONNode parent;
        readonly string key;
        JSONNode created;
        public JSONLazyCreator(JSONNode parent, string key = null) { this.parent = parent; this.key = key; }

        T Create<T>(T node) where T : JSONNode
        {
            if (key is null) parent.Add(node); else parent[key] = node;
            created = node;
            return node;
        }
        T Realize<T>() where T : JSONNode, new() => created as T ?? Create(new T());

        public override JSONNode this[int aIndex] { get => created is not null ? created[aIndex] : new JSONLazyCreator(this); set => Realize<JSONArray>().Add(value); }
        public override JSONNode this[string aKey] { get => created is not null ? created[aKey] : new JSONLazyCreator(this, aKey); set => Realize<JSONClass>()[aKey] = value; }
        public override string Value { get => created?.Value ?? ""; set => Create(new JSONData(value)); }
        public override void Add(string aKey, JSONNode aItem) { if (aKey is null) Realize<JSONArray>().Add(aItem); else Realize<JSONClass>().Add(aKey, aItem); }
        public override JSONArray AsArray => Realize<JSONArray>();
        public override JSONClass AsObject => Realize<JSONClass>();
        internal override void Write(Utf8JsonWriter w) => throw new InvalidOperationException("a missing node has no JSON text");
        public override string ToString() => "";
    }
}

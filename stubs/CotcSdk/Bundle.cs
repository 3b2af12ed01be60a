// Stand-in for CotcSdk's Bundle (XtraLife cloud client): a JSON-like value (object, string, integer, double, bool).
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace CotcSdk
{
	public class Bundle
	{
		public enum DataType { None, Boolean, Integer, Double, String, Object }

		public DataType Type { get; private set; }
		object value;
		Dictionary<string, Bundle> dict;

		Bundle(DataType type, object value) { Type = type; this.value = value; }
		internal Bundle() : this(DataType.None, null) { }
		public Bundle(int value) : this(DataType.Integer, (long)value) { }
		public Bundle(string value) : this(DataType.String, value) { }

		public static Bundle CreateObject()
		{
			return new Bundle(DataType.Object, null) { dict = new Dictionary<string, Bundle>() };
		}
		public static Bundle CreateObject(string key, Bundle value)
		{
			Bundle b = CreateObject();
			b[key] = value;
			return b;
		}
		public static Bundle CreateObject(string key1, Bundle value1, string key2, Bundle value2)
		{
			Bundle b = CreateObject(key1, value1);
			b[key2] = value2;
			return b;
		}

		// A missing key reads as an empty (None) bundle, as the SDK does.
		public Bundle this[string key]
		{
			get { return Has(key) ? dict[key] : new Bundle(); }
			set { dict[key] = value; }
		}

		public bool Has(string key) { return dict != null && dict.ContainsKey(key); }

		// The live children: changing the dictionary changes the bundle.
		public Dictionary<string, Bundle> AsDictionary() { return dict ?? new Dictionary<string, Bundle>(); }

		public int AsInt(int defaultValue = 0)
		{
			switch (Type)
			{
				case DataType.Integer: return (int)(long)value;
				case DataType.Double: return (int)(double)value;
				case DataType.Boolean: return (bool)value ? 1 : 0;
				case DataType.String: int i; return int.TryParse((string)value, out i) ? i : defaultValue;
				default: return defaultValue;
			}
		}

		public bool AsBool(bool defaultValue = false)
		{
			switch (Type)
			{
				case DataType.Boolean: return (bool)value;
				case DataType.Integer: case DataType.Double: return AsInt() != 0;
				case DataType.String: return (string)value == "true";
				default: return defaultValue;
			}
		}

		public string AsString(string defaultValue = null)
		{
			switch (Type)
			{
				case DataType.String: return (string)value;
				case DataType.Integer: case DataType.Double: return System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
				case DataType.Boolean: return (bool)value ? "true" : "false";
				case DataType.Object: return ToJson();
				default: return defaultValue;
			}
		}

		public static implicit operator Bundle(int value) { return new Bundle(value); }
		public static implicit operator Bundle(bool value) { return new Bundle(DataType.Boolean, value); }
		public static implicit operator Bundle(string value) { return value == null ? new Bundle() : new Bundle(value); }
		public static implicit operator int(Bundle b) { return b.AsInt(); }
		public static implicit operator bool(Bundle b) { return b.AsBool(); }
		public static implicit operator string(Bundle b) { return b.AsString(); }

		// Values compare by value (5 == a bundle holding 5); objects by identity.
		public static bool operator ==(Bundle b, object obj)
		{
			if (ReferenceEquals(b, null)) return obj == null;
			return b.Equals(obj);
		}
		public static bool operator !=(Bundle b, object obj) { return !(b == obj); }

		public override bool Equals(object obj)
		{
			if (obj == null) return Type == DataType.None;
			Bundle o = obj as Bundle;
			if (ReferenceEquals(o, null))
			{
				if (obj is int) o = (int)obj;
				else if (obj is bool) o = (bool)obj;
				else if (obj is string) o = (string)obj;
				else return false;
			}
			if (Type == DataType.Object || o.Type == DataType.Object) return ReferenceEquals(this, o);
			if (IsNumber && o.IsNumber) return System.Convert.ToDouble(value) == System.Convert.ToDouble(o.value);
			return Type == o.Type && Equals(value, o.value);
		}

		public override int GetHashCode()
		{
			if (Type == DataType.Object) return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
			if (IsNumber) return System.Convert.ToDouble(value).GetHashCode();
			return value == null ? 0 : value.GetHashCode();
		}

		bool IsNumber { get { return Type == DataType.Integer || Type == DataType.Double; } }

		public string ToJson()
		{
			MemoryStream stream = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(stream)) Write(w);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		public override string ToString() { return ToJson(); }

		void Write(Utf8JsonWriter w)
		{
			switch (Type)
			{
				case DataType.Object:
					w.WriteStartObject();
					foreach (KeyValuePair<string, Bundle> kv in dict) { w.WritePropertyName(kv.Key); kv.Value.Write(w); }
					w.WriteEndObject();
					break;
				case DataType.Integer: w.WriteNumberValue((long)value); break;
				case DataType.Double: w.WriteNumberValue((double)value); break;
				case DataType.Boolean: w.WriteBooleanValue((bool)value); break;
				case DataType.String: w.WriteStringValue((string)value); break;
				default: w.WriteNullValue(); break;
			}
		}

		public static Bundle FromJson(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json)) return From(doc.RootElement);
		}

		static Bundle From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Bundle b = CreateObject();
					foreach (JsonProperty p in e.EnumerateObject()) b[p.Name] = From(p.Value);
					return b;
				case JsonValueKind.Number:
					long l;
					return e.TryGetInt64(out l) ? new Bundle(DataType.Integer, l) : new Bundle(DataType.Double, e.GetDouble());
				case JsonValueKind.String: return new Bundle(e.GetString());
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				// In this stub a JSON array, like null, becomes an empty None bundle and its items
				// are lost, unlike the CotcSdk Bundle, which has an array type that keeps them.
				default: return new Bundle();
			}
		}

		internal Bundle Clone() { return FromJson(ToJson()); }
	}
}

// Stand-in for JsonFx 1.x (JsonFx.Json): a small working JSON reader and writer with type hints, covering what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace JsonFx.Json;

/// <summary>
/// This stub keeps only the type-hint name, so the writer always writes compact output, whereas
/// JsonFx's settings also offer pretty-printing.
/// </summary>
public class JsonWriterSettings
{
    public string TypeHintName { get; set; }
}

public class JsonReaderSettings
{
    public string TypeHintName { get; set; }
}

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field)]
public class JsonIgnoreAttribute : Attribute
{
}

/// <summary>
/// Neither the writer nor the reader in this stub reads this name, so members are always written
/// and matched under their own names. JsonFx uses the given name instead.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public class JsonNameAttribute : Attribute
{
    public JsonNameAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; }
}

public class JsonWriter
{
    private const BindingFlags Declared = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    private readonly StringBuilder output;
    private readonly string typeHintName;

    public JsonWriter(StringBuilder output, JsonWriterSettings settings)
    {
        this.output = output;
        typeHintName = settings == null ? null : settings.TypeHintName;
    }

    public void Write(object value)
    {
        if (value == null) output.Append("null");
        else if (value is bool b) output.Append(b ? "true" : "false");
        else if (value is string || value is char || value is Enum) WriteString(value.ToString());
        else if (value is float f) output.Append(f.ToString("R", Inv));
        else if (value is double d) output.Append(d.ToString("R", Inv));
        else if (value.GetType().IsPrimitive || value is decimal) output.Append(Convert.ToString(value, Inv));
        else if (value is IDictionary)
        {
            bool first = true;
            output.Append('{');
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                WriteMember(Convert.ToString(entry.Key, Inv), entry.Value, ref first);
            }
            output.Append('}');
        }
        else if (value is IEnumerable)
        {
            bool first = true;
            output.Append('[');
            foreach (object item in (IEnumerable)value)
            {
                if (!first) output.Append(',');
                first = false;
                Write(item);
            }
            output.Append(']');
        }
        else WriteObject(value);
    }

    private void WriteObject(object value)
    {
        Type type = value.GetType();
        bool first = true;
        output.Append('{');
        if (!string.IsNullOrEmpty(typeHintName))
        {
            WriteMember(typeHintName, type.FullName + ", " + type.Assembly.GetName().Name, ref first);
        }
        // Most derived level first; a name seen once (written or ignored) hides the same name further up.
        var seen = new HashSet<string>();
        for (Type t = type; t != null; t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(Declared))
            {
                if (seen.Add(field.Name) && !field.IsDefined(typeof(JsonIgnoreAttribute), true))
                {
                    WriteMember(field.Name, field.GetValue(value), ref first);
                }
            }
            foreach (PropertyInfo prop in t.GetProperties(Declared))
            {
                if (prop.GetGetMethod() == null || prop.GetSetMethod() == null || prop.GetIndexParameters().Length > 0) continue;
                if (seen.Add(prop.Name) && !Attribute.IsDefined(prop, typeof(JsonIgnoreAttribute), true))
                {
                    WriteMember(prop.Name, prop.GetValue(value), ref first);
                }
            }
        }
        output.Append('}');
    }

    private void WriteMember(string name, object value, ref bool first)
    {
        if (!first) output.Append(',');
        first = false;
        WriteString(name);
        output.Append(':');
        Write(value);
    }

    private void WriteString(string s)
    {
        output.Append('"');
        foreach (char c in s)
        {
            int k = "\"\\\n\r\t\b\f".IndexOf(c);
            if (k >= 0) output.Append('\\').Append("\"\\nrtbf"[k]);
            else if (c < ' ') output.Append("\\u").Append(((int)c).ToString("x4", Inv));
            else output.Append(c);
        }
        output.Append('"');
    }
}

public class JsonReader
{
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    private readonly string text;
    private readonly string typeHintName;
    private int pos;

    public JsonReader(string input, JsonReaderSettings settings)
    {
        text = input ?? string.Empty;
        typeHintName = settings == null ? null : settings.TypeHintName;
    }

    public object Deserialize() => Peek() == '\0' ? null : ReadValue();

    public T Deserialize<T>() => (T)ConvertTo(Deserialize(), typeof(T));

    private object ReadValue()
    {
        char c = Peek();
        if (c == '{') return ReadObject();
        if (c == '[') return ReadArray();
        if (c == '"') return ReadString();
        if (Literal("true")) return true;
        if (Literal("false")) return false;
        if (Literal("null")) return null;
        return ReadNumber();
    }

    private object ReadObject()
    {
        var dict = new Dictionary<string, object>();
        object target = null;
        bool first = true;
        pos++;
        if (Peek() == '}')
        {
            pos++;
            return dict;
        }
        while (true)
        {
            if (Peek() != '"') throw Error("Expected member name");
            string name = ReadString();
            if (Next() != ':') throw Error("Expected ':'");
            object value = ReadValue();
            // Only a leading type-hint member makes the object typed.
            if (first && !string.IsNullOrEmpty(typeHintName) && name == typeHintName && value is string)
            {
                Type type = FindType((string)value);
                target = type == null ? null : Activator.CreateInstance(type, true);
            }
            if (target == null) dict[name] = value;
            else if (!first) SetMember(target, name, value);
            first = false;
            char c = Next();
            if (c == '}') return target ?? dict;
            if (c != ',') throw Error("Expected ',' or '}'");
        }
    }

    private object[] ReadArray()
    {
        var items = new List<object>();
        pos++;
        if (Peek() == ']')
        {
            pos++;
            return items.ToArray();
        }
        while (true)
        {
            items.Add(ReadValue());
            char c = Next();
            if (c == ']') return items.ToArray();
            if (c != ',') throw Error("Expected ',' or ']'");
        }
    }

    private string ReadString()
    {
        var sb = new StringBuilder();
        pos++;
        while (true)
        {
            if (pos >= text.Length) throw Error("Unterminated string");
            char c = text[pos++];
            if (c == '"') return sb.ToString();
            if (c != '\\')
            {
                sb.Append(c);
                continue;
            }
            if (pos >= text.Length) throw Error("Unterminated string");
            c = text[pos++];
            int k = "bfnrt".IndexOf(c);
            if (k >= 0) sb.Append("\b\f\n\r\t"[k]);
            else if (c != 'u') sb.Append(c);
            else if (pos + 4 > text.Length) throw Error("Bad \\u escape");
            else
            {
                sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber, Inv));
                pos += 4;
            }
        }
    }

    private object ReadNumber()
    {
        int start = pos;
        while (pos < text.Length && "+-0123456789.eE".IndexOf(text[pos]) >= 0)
        {
            pos++;
        }
        string s = text.Substring(start, pos - start);
        if (s.IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
        {
            if (int.TryParse(s, NumberStyles.AllowLeadingSign, Inv, out int i)) return i;
            if (long.TryParse(s, NumberStyles.AllowLeadingSign, Inv, out long l)) return l;
        }
        if (double.TryParse(s, NumberStyles.Float, Inv, out double d)) return d;
        pos = start;
        throw Error("Unexpected character");
    }

    private char Peek()
    {
        while (pos < text.Length && char.IsWhiteSpace(text[pos]))
        {
            pos++;
        }
        return pos < text.Length ? text[pos] : '\0';
    }

    private char Next()
    {
        if (Peek() == '\0') throw Error("Unexpected end of input");
        return text[pos++];
    }

    private bool Literal(string word)
    {
        if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0) return false;
        pos += word.Length;
        return true;
    }

    private Exception Error(string message) => new FormatException(message + " at position " + pos);

    private static Type FindType(string hint)
    {
        try
        {
            Type type = Type.GetType(hint, false);
            if (type != null) return type;
        }
        catch (Exception)
        {
        }
        string name = hint.Split(',')[0].Trim();
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type type = assembly.GetType(name, false);
            if (type != null) return type;
        }
        return null;
    }

    private void SetMember(object target, string name, object value)
    {
        FieldInfo field = target.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
        if (field != null)
        {
            field.SetValue(target, ConvertTo(value, field.FieldType));
            return;
        }
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            PropertyInfo prop = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (prop != null && prop.GetSetMethod() != null && prop.GetIndexParameters().Length == 0)
            {
                prop.SetValue(target, ConvertTo(value, prop.PropertyType));
                return;
            }
        }
    }

    private object ConvertTo(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value)) return value;
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (type.IsEnum) return value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
        if (type.IsPrimitive || type == typeof(decimal) || type == typeof(string)) return Convert.ChangeType(value, type, Inv);
        if (value is object[] array)
        {
            if (type.IsArray)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(ConvertTo(array[i], type.GetElementType()), i);
                }
                return result;
            }
            Type itemType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
            if (type.IsInterface) type = typeof(List<>).MakeGenericType(itemType);
            IList list = (IList)Activator.CreateInstance(type);
            foreach (object item in array)
            {
                list.Add(ConvertTo(item, itemType));
            }
            return list;
        }
        if (value is Dictionary<string, object> dict)
        {
            if (typeof(IDictionary).IsAssignableFrom(type))
            {
                Type[] args = type.IsGenericType ? type.GetGenericArguments() : new[] { typeof(object), typeof(object) };
                IDictionary result = (IDictionary)Activator.CreateInstance(type);
                foreach (KeyValuePair<string, object> entry in dict)
                {
                    result[ConvertTo(entry.Key, args[0])] = ConvertTo(entry.Value, args[1]);
                }
                return result;
            }
            object obj = Activator.CreateInstance(type, true);
            foreach (KeyValuePair<string, object> entry in dict)
            {
                SetMember(obj, entry.Key, entry.Value);
            }
            return obj;
        }
        return Convert.ChangeType(value, type, Inv);
    }
}

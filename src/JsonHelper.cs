/*
 * Converts between JSON text and objects through JsonFx, always with "__type" as the type-hint
 * property name so reader and writer agree on it. Serialize can pass the writer's output through
 * FormatJson, a single-pass character scanner that adds line breaks and four-space indentation
 * outside string literals. The ForEach extension below is what repeats that indentation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using JsonFx.Json;

public class JsonHelper {
    private const string INDENT_STRING = "    ";

    public static Dictionary<string, object> DeserializeDictionary ( string _jsondata ) {
        Dictionary<string, object> results = null;

        var settings = new JsonReaderSettings();
        settings.TypeHintName = "__type";
        var reader = new JsonReader(_jsondata , settings);

        var jsonObj = reader.Deserialize();
		// A null result casts to null. Any non-null result that is not a Dictionary<string,
		// object> throws InvalidCastException.
		results = (Dictionary<string, object>)jsonObj;

        return results;
    }

    public static Dictionary<string, T> DeserializeDictionary<T>(string _jsondata) {
        Dictionary<string, T> results = null;

        var settings = new JsonReaderSettings();
        settings.TypeHintName = "__type";
        var reader = new JsonReader(_jsondata, settings);

        // The reader converts each value to T.
        results = reader.Deserialize<Dictionary<string, T>>();

        return results;
    }

    public static T Deserialize<T>(string _jsondata) {
        var settings = new JsonReaderSettings();
        settings.TypeHintName = "__type";
        var reader = new JsonReader(_jsondata, settings);

        return reader.Deserialize<T>();
    }

    public static string Serialize(object _object, bool _format = true) {

        var settings = new JsonWriterSettings();
        settings.TypeHintName = "__type";

        var sb = new StringBuilder();
        var writer = new JsonWriter(sb, settings);
        writer.Write(_object);

        if ( _format ) {
            return FormatJson(sb.ToString());
        }
        else {
            return sb.ToString();
        }
    }

    public static string FormatJson(string str) {
        // indent counts open brackets. quoted is true between an unescaped opening quote and its
        // closing quote, so brackets, commas and colons inside strings are copied untouched. Other
        // characters, including any whitespace already in the input, pass through unchanged.
        var indent = 0;
        var quoted = false;
        var sb = new StringBuilder();
        for ( var i = 0; i < str.Length; i++ ) {
            var ch = str[i];
            switch ( ch ) {
                case '{':
                case '[':
                    sb.Append(ch);
                    if ( !quoted ) {
                        sb.AppendLine();
                        Enumerable.Range(0, ++indent).ForEach(item => sb.Append(INDENT_STRING));
                    }
                    break;
                case '}':
                case ']':
                    if ( !quoted ) {
                        sb.AppendLine();
                        // A closer without a matching opener makes indent negative, and
                        // Enumerable.Range then throws ArgumentOutOfRangeException. For "{}", the
                        // '{' gives a newline and one indent, and the '}' gives a newline and
                        // none, so the output spans three lines.
                        Enumerable.Range(0, --indent).ForEach(item => sb.Append(INDENT_STRING));
                    }
                    sb.Append(ch);
                    break;
                case '"':
                    sb.Append(ch);
                    bool escaped = false;
                    // A quote is escaped when an odd number of backslashes precede it. In \" one
                    // backslash escapes it; in \\" the two cancel out and the quote opens or
                    // closes a string.
                    var index = i;
                    while ( index > 0 && str[--index] == '\\' )
                        escaped = !escaped;
                    if ( !escaped )
                        quoted = !quoted;
                    break;
                case ',':
                    sb.Append(ch);
                    if ( !quoted ) {
                        sb.AppendLine();
                        Enumerable.Range(0, indent).ForEach(item => sb.Append(INDENT_STRING));
                    }
                    break;
                case ':':
                    sb.Append(ch);
                    if ( !quoted )
                        sb.Append(" ");
                    break;
                default:
                    sb.Append(ch);
                    break;
            }
        }
        return sb.ToString();
    }
}

internal static class Extensions {
    public static void ForEach<T>(this IEnumerable<T> ie, Action<T> action) {
        foreach ( var i in ie ) {
            action(i);
        }
    }
}

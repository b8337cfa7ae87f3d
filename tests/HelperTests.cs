/*
 * Tests for the static helpers: JSON serialization with type hints and its pretty-printer, file
 * I/O and compression under the data path, the name-keyed data list, and Util's vector, range,
 * bit-packing, time and curve utilities. Each fact builds its input inline and compares against
 * literal results, so the expected strings double as a format specification. The file and culture
 * tests change process-wide state, which is why the assembly runs tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class HelperTests
{
    /// <summary>
    /// Serialize and FormatJson may emit Windows line endings; normalizing to \n lets every
    /// expected string be written with \n alone.
    /// </summary>
    static string F(string s) { return JsonHelper.FormatJson(s).Replace("\r\n", "\n"); }

    [Fact]
    public void JsonRoundTripsSaveAndMapManagerWithTypeHints()
    {
        // curTick is 2^40, past the int range, so the round trip proves longs are kept whole.
        var save = new GameData_Save { curHPCount = 2, bestRoundCount = 7, curTick = 1L << 40, SoundMute = true };
        string flat = JsonHelper.Serialize(save, false);
        // The compact form opens with a "__type" hint holding the assembly-qualified type name,
        // then the fields with no spaces or newlines.
        Assert.StartsWith("{\"__type\":\"GameData_Save, Assembly-CSharp\",\"curHPCount\":2,", flat);
        Assert.DoesNotContain("\n", flat);
        // The default Serialize must equal the compact output run through FormatJson.
        Assert.Equal(F(flat), JsonHelper.Serialize(save).Replace("\r\n", "\n"));
        var back = JsonHelper.Deserialize<GameData_Save>(JsonHelper.Serialize(save));
        Assert.Equal((2, 7, 1L << 40, true, false), (back.curHPCount, back.bestRoundCount, back.curTick, back.SoundMute, back.isReview));

        var maps = new GameData_MapManager { ver = "3" };
        maps.Add(new GameData_Map { name = "s0", width = 2, height = 1, mapList = { "NH", "HN" } });
        string json = JsonHelper.Serialize(maps);
        Assert.Contains("\"__type\": \"GameData_MapManager, Assembly-CSharp\"", json);
        // Only the ver field is written; the Ver property must not appear as a key of its own.
        Assert.DoesNotContain("\"Ver\"", json);
        var m = JsonHelper.Deserialize<GameData_MapManager>(json);
        // Name reads "GameData_Map" after the round trip although the test never sets it.
        Assert.Equal(("3", "GameData_Map"), (m.Ver, m.Name));
        var map = m.Find("s0");
        Assert.Equal((2, 1, "NH,HN"), (map.width, map.height, string.Join(",", map.mapList)));
    }

    [Fact]
    public void DeserializeDictionaryReadsNestedObjectsAndRefusesOtherRoots()
    {
        // Numbers come back as boxed int and arrays as object[], so 1 equals the int 1 and [1,"x"]
        // an object array; an array at the root throws InvalidCastException.
        var d = JsonHelper.DeserializeDictionary("{\"a\":1,\"b\":{\"c\":[1,\"x\"]}}");
        Assert.Equal(1, d["a"]);
        Assert.Equal(new object[] { 1, "x" }, ((Dictionary<string, object>)d["b"])["c"]);
        Assert.Throws<InvalidCastException>(() => JsonHelper.DeserializeDictionary("[1]"));
        Assert.Equal("v", JsonHelper.DeserializeDictionary<object>("{\"k\":\"v\"}")["k"]);
        Assert.Equal(2, JsonHelper.DeserializeDictionary<int>("{\"k\":2}")["k"]);
    }

    [Fact]
    public void FormatJsonIndentsByNestingAndLeavesStringsAlone()
    {
        // An empty object still gets a line break and a four-space indented blank line between its
        // braces.
        Assert.Equal("{\n    \n}", F("{}"));
        // Each nesting level adds four spaces and each colon gains a space, while the comma,
        // braces and colon inside "x,{y}:" are left alone.
        Assert.Equal("{\n    \"a\": [\n        1,\n        {\n            \"b\": \"x,{y}:\"\n        }\n    ]\n}",
            F("{\"a\":[1,{\"b\":\"x,{y}:\"}]}"));
        // An escaped quote does not end the string, and the escaped backslash does not swallow the
        // closing quote.
        Assert.Equal("[\n    \"q\\\"{\",\n    \"\\\\\",\n    2\n]", F("[\"q\\\"{\",\"\\\\\",2]"));
    }

    [Fact]
    public void DataHelperWritesReadsAndDeletesUnderResources()
    {
        // A fresh folder keeps files from earlier runs from making IsExists true; files resolve
        // under dataPath/Project/Resources/, which must exist before writing.
        Application.dataPath = Scene.NewFolder();
        string dir = Application.dataPath + "/Project/Resources/";
        Directory.CreateDirectory(dir);
        Assert.Equal(dir + "a.txt", DataHelper.pathForDocumentsFile("a.txt"));
        Assert.False(DataHelper.IsExists("a.txt"));
        // A missing file reads as null, while GetTextDataInFile, given the name without .txt,
        // returns "".
        Assert.Null(DataHelper.readStringFromFile(dir + "a.txt"));
        Assert.Equal("", DataHelper.GetTextDataInFile("a"));

        // The second write replaces the first and the writer adds a line ending, so the file holds
        // "x" plus Environment.NewLine.
        DataHelper.writeStringToFile("first line", "a.txt");
        DataHelper.writeStringToFile("x", "a.txt");
        Assert.True(DataHelper.IsExists("a.txt"));
        Assert.Equal("x" + Environment.NewLine, DataHelper.readStringFromFile(dir + "a.txt"));
        Assert.Equal("x" + Environment.NewLine, DataHelper.GetTextDataInFile("a"));
        File.WriteAllText(dir + "e.txt", "");
        // An existing empty file reads as "", distinct from the null of a missing file; deleting
        // twice must not throw.
        Assert.Equal("", DataHelper.readStringFromFile(dir + "e.txt"));

        DataHelper.deleteStringFromFile("a.txt");
        DataHelper.deleteStringFromFile("a.txt");
        Assert.False(DataHelper.IsExists("a.txt"));
    }

    [Fact]
    public void CompressionRoundTripsLongAndShortText()
    {
        // The 300 repeated 'z' characters let the text compress to at most half its length; the
        // Hangul letters check that non-ASCII text survives.
        string text = JsonHelper.Serialize(new GameData_Save()) + "ㄱㄴ" + new string('z', 300);
        byte[] packed = DataHelper.GetCompressData(text, "unused");
        Assert.InRange(packed.Length, 1, text.Length / 2);
        Assert.Equal(text, DataHelper.CompressedDataToJSON(packed));
        Assert.Equal("abc", DataHelper.CompressedDataToJSON(DataHelper.GetCompressData("abc", null)));
        // An empty byte array decompresses to "" rather than throwing.
        Assert.Equal("", DataHelper.CompressedDataToJSON(new byte[0]));
    }

    [Fact]
    public void DataListKeepsNamesUniqueAndBuildsDictionary()
    {
        // An empty manager's ToDictionary returns null, not an empty dictionary.
        var list = new GameData_MapManager();
        Assert.Null(list.Find("a"));
        Assert.False(list.Contains("a"));
        Assert.Null(list.ToDictionary());
        var a = new GameData_Map { name = "a" };
        list.Add(a);
        // Add ignores a second "a", so datas holds two items and Find returns the first one added.
        list.Add(new GameData_Map { name = "a" });
        list.Add(new GameData_Map { name = "b" });
        Assert.Equal(2, list.datas.Count);
        Assert.Same(a, list.Find("a"));
        Assert.Null(list.Find("c"));
        Assert.Equal(new[] { "a", "b" }, list.ToDictionary().Keys);
        list.Remove("a");
        Assert.False(list.Contains("a"));
        Assert.True(list.Contains("b"));
        // Adding through datas skips the name check, so the repeated "b" makes ToDictionary throw
        // ArgumentException.
        list.datas.Add(new GameData_Map { name = "b" });
        Assert.Throws<ArgumentException>(() => list.ToDictionary());
        list.Clear();
        Assert.Empty(list.datas);

        // With datas null, Remove and Clear do nothing, Find and ToDictionary return null and
        // Contains returns false.
        list.datas = null;
        list.Remove("b");
        list.Clear();
        Assert.Null(list.Find("b"));
        Assert.False(list.Contains("b"));
        Assert.Null(list.ToDictionary());
    }

    [Fact]
    public void ValuesAndStringsComeBackAsGiven()
    {
        // With two arguments z is 0; the later call must leave v unchanged.
        Vector3 v = Util.GetVector3(1, 2);
        Util.GetVector3(7, 8, 9);
        Assert.Equal(new Vector3(1, 2, 0), v);
        Vector2 v2 = Util.GetVector2(3, 4);
        Vector4 v4 = Util.GetVector4(1, 2, 3, 4);
        Color c = Util.GetColor(.1f, .2f, .3f, .4f);
        Color32 c32 = Util.GetColor32(1, 2, 3, 4);
        Assert.Equal((3f, 4f, 4f, .3f, .4f, (byte)3, (byte)4), (v2.x, v2.y, v4.w, c.b, c.a, c32.b, c32.a));

        // Text appended to the builder from GetStringBuilder must not show up in GetString's
        // result.
        var sb = Util.GetStringBuilder();
        sb.Append("old");
        string s = Util.GetString("a", "b", "c");
        Assert.Equal(("abc", ""), (s, Util.GetString()));
    }

    /// <summary>
    /// An index is outside when negative or at least count; with count 0 even 0 is outside.
    /// </summary>
    [Theory]
    [InlineData(-1, 3, true)]
    [InlineData(0, 3, false)]
    [InlineData(2, 3, false)]
    [InlineData(3, 3, true)]
    [InlineData(0, 0, true)]
    public void OutOfRangeAtBothEnds(int i, int count, bool outside)
    {
        Assert.Equal(outside, Util.OutOfRange(i, count));
        Assert.Equal(outside, Util.OutOfRange(i, new int[count]));
    }

    [Fact]
    public void CollectionChecks()
    {
        var four = new int[4];
        Assert.True(Util.OutOfRange(0, (int[])null));
        Assert.True(Util.OutOfRange(0, 0, null));
        var grid = new int[2, 3];
        // For a 2 by 3 grid the first index runs 0..1 and the second 0..2, so (0,3) and (2,0) each
        // pass one bound.
        Assert.Equal(new[] { false, false, true, true }, new[] { Util.OutOfRange(1, 0, grid), Util.OutOfRange(1, 2, grid), Util.OutOfRange(0, 3, grid), Util.OutOfRange(2, 0, grid) });
        Assert.Equal(new[] { false, true }, new[] { Util.OutOfRange(0, 3, four), Util.OutOfRange(1, 0, four) });
        // IsLast holds at or past Length - 1: for four items 2 is false, 3 and 4 true, and on an
        // empty array -1 already counts.
        Assert.Equal(new[] { false, true, true, true }, new[] { Util.IsLast(2, four), Util.IsLast(3, four), Util.IsLast(4, four), Util.IsLast(-1, new int[0]) });
        Assert.Equal(new[] { true, true, false }, new[] { Util.IsNullOrEmpty(null), Util.IsNullOrEmpty(new int[0]), Util.IsNullOrEmpty(four) });
        // Both bounds are inclusive: 0 and 5 lie in [0,5], 6 and -1 do not.
        Assert.Equal(new[] { true, true, false, false }, new[] { Util.IsInner(0, 0, 5), Util.IsInner(5, 0, 5), Util.IsInner(6, 0, 5), Util.IsInner(-1, 0, 5) });
        Assert.Equal(new[] { true, false }, new[] { Util.IsInner(.5f, 0f, .5f), Util.IsInner(.51f, 0f, .5f) });
    }

    [Fact]
    public void ParamPackingAndBits()
    {
        // The left value fills the high 16 bits and the right the low 16: 3 and 5 become
        // 0x00030005; SetLParam and SetRParam replace one half.
        Assert.Equal(0x00030005, Util.GetParam(3, 5));
        Assert.Equal(0x00070005, Util.SetLParam(0x00020005, 7));
        Assert.Equal(0x00020009, Util.SetRParam(0x00020005, 9));
        Assert.Equal((2, 5), (Util.GetLParam(0x00020005), Util.GetRParam(0x00020005)));
        // For 0x8000FFFF the high half reads back signed as -32768, the low half unsigned as
        // 65535.
        Assert.Equal((-32768, 0xFFFF), (Util.GetLParam(unchecked((int)0x8000FFFF)), Util.GetRParam(unchecked((int)0x8000FFFF))));

        // 256 is bit 8, so layer 8 is set and 7 is not; AddLayer(1, 8) gives 1 | 256 = 257.
        Assert.True(Util.HasLayer(256, 8));
        Assert.False(Util.HasLayer(256, 7));
        Assert.Equal(257, Util.AddLayer(1, 8));
        // HasBit needs any shared bit, HasBitExact every bit of the second value: 0b0100 & 0b0110
        // is 0b0100, not 0b0110.
        Assert.True(Util.HasBit(0b0100, 0b0110));
        Assert.False(Util.HasBitExact(0b0100, 0b0110));
        Assert.True(Util.HasBitExact(0b0111, 0b0110));
        Assert.Equal(0b0111, Util.AddBit(0b0101, 0b0010));
        Assert.Equal(0b0101, Util.SubBit(0b0111, 0b0010));
        Assert.Equal(16, Util.LayerToMask(4));
        // "Water" gives the same mask as LayerToMask(4), an unknown tag 0.
        Assert.Equal((16, 0), (Util.TagToMask("Water"), Util.TagToMask("nope")));
    }

    /// <summary>
    /// 3725 is 3600 + 120 + 5 and 90061 is 86400 + 3600 + 60 + 1; TotalHours keeps a full day as 25
    /// hours.
    /// </summary>
    [Theory]
    [InlineData(3725, 1, 2, 5)]
    [InlineData(90061, 25, 1, 1)]
    public void TimeSpanSplitsSeconds(int seconds, int h, int m, int s)
    {
        TimeSpan t = Util.GetTimeSpan(seconds);
        Assert.Equal((h, m, s), ((int)t.TotalHours, t.Minutes, t.Seconds));
    }

    [Fact]
    public void AnimationCurveStringRoundTrip()
    {
        // A comma decimal separator checks that the curve format uses '.' whatever the current
        // culture.
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        CultureInfo.CurrentCulture = comma;
        var curve = new AnimationCurve { preWrapMode = WrapMode.Loop, postWrapMode = WrapMode.PingPong };
        curve.AddKey(new Keyframe { time = 1, value = 2.5f, inTangent = -1, outTangent = .25f, tangentMode = 3 });
        curve.AddKey(new Keyframe());
        string s = Util.AnimationCurveToString(curve);
        // The layout is pre-wrap / post-wrap / one time,value,inTangent,outTangent,tangentMode
        // group per key; Loop and PingPong write as 2 and 4, and the time-0 key comes first.
        Assert.Equal("2/4/0,0,0,0,0/1,2.5,-1,0.25,3", s);
        Assert.Equal(s, Util.AnimationCurveToString(Util.StringToAnimationCurve(s)));

        // Parsing drops the two-field group 5,6, adds no second key at time 0 and ignores the
        // sixth field of 3,4,0,0,1,99.
        var c = Util.StringToAnimationCurve("1/2/0,1,0,0,0/5,6/0,9,0,0,0/3,4,0,0,1,99");
        Assert.Equal("1/2/0,1,0,0,0/3,4,0,0,1", Util.AnimationCurveToString(c));
        Assert.Empty(Util.StringToAnimationCurve("").keys);
        Assert.Throws<FormatException>(() => Util.StringToAnimationCurve("x/0"));
        // Restores the culture so later tests see the invariant format.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    [Fact]
    public void MathClampsAtBounds()
    {
        // MinusZero subtracts and stops at 0 (7 - 5 gives 2, 5 - 7 gives 0); PlusMax adds and caps
        // at the third argument (8 + 5 gives 10).
        Assert.Equal(new[] { 0, 2 }, new[] { Util.Math.MinusZero(5, 7), Util.Math.MinusZero(7, 5) });
        Assert.Equal(new[] { 10, 5 }, new[] { Util.Math.PlusMax(8, 5, 10), Util.Math.PlusMax(2, 3, 10) });
        Assert.Equal(new[] { 1f, .5f }, new[] { Util.Math.PlusMax(.7f, .5f, 1f), Util.Math.PlusMax(.25f, .25f, 1f) });
    }
}

/*
 * Feeds fixed inputs to pure helpers and checks the exact output of each: countdown formats, byte
 * and int conversion, checksums, password and text rules, file sizes, the EnDecrypt round trip,
 * vector angles, MiniJSON values as strings, child activation, animator state matching, and
 * JSONData text and binary output.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>The YJ helpers and SimpleJSON's JSONData.</summary>
public class HelperTests : PlayerTest
{
    [Fact]
    public void FormatCountdownWritesEachFormat()
    {
        // Every format is given 65 seconds. With a colon, the minutes show as 1 and the seconds as
        // 05. "0.0" is not a known format, so it gives "error".
        var expected = new Dictionary<string, string>
        {
            { "00.0", "05:0" }, { "#0.0", "5:0" }, { "00.00", "05:00" }, { "00.000", "05:000" }, { "#00.000", "05:000" },
            { "#0:00", "1:05" }, { "#00:00", "01:05" }, { "0:00.0", "1:05.0" }, { "#0:00.0", "1:05.0" },
            { "0:00.00", "1:05.00" }, { "#0:00.00", "1:05.00" }, { "0:00.000", "1:05.000" }, { "#0:00.000", "1:05.000" },
            { "0.0", "error" },
        };
        foreach (var pair in expected) Assert.Equal(pair.Value, YJStringHelper.FormatCountdown(65, pair.Key));
    }

    [Fact]
    public void StringHelperBytesChecksumPasswordsLengthsAndSizes()
    {
        // Bytes come out most significant first, so 0x01020304 becomes 1, 2, 3, 4. BytesToInt
        // reads them back in the same order.
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, YJStringHelper.IntToBytes(0x01020304));
        var bytes = new byte[] { 1, 2, 3, 4 };
        Assert.Equal(0x01020304, YJStringHelper.BytesToInt(bytes));
        Assert.Equal(0x01020304, YJStringHelper.BytesToInt(bytes));
        Assert.Equal(new byte[] { 1, 2, 3 }, YJStringHelper.ConcatByteArray(new byte[] { 1 }, new byte[0], new byte[] { 2, 3 }));

        Assert.Equal("Q*}U'\u0001R+~V(\u0002S,\u007fW", YJStringHelper.ComputeChecksum("abc", "pw"));
        Assert.Equal("", YJStringHelper.ComputeChecksum("abc", ""));

        Assert.True(YJStringHelper.IsLegalPassword("Ab12"));
        Assert.False(YJStringHelper.IsLegalPassword("Ab 12"));
        // A space or a non-ASCII character makes a password illegal, while plain letters and
        // digits pass.
        Assert.False(YJStringHelper.IsLegalPassword("密码"));
        // Each CJK character counts as two, so "ab中文" is 1 + 1 + 2 + 2 = 6.
        Assert.Equal(6, YJStringHelper.GetTextLength("ab中文"));

        // 1023 is below 1024 and stays in bytes, 2048 is 2 K and 3 << 20 is 3 M. G is the last
        // unit, so 2048 << 30 stays 2048 G.
        Assert.Equal("1023 B", YJStringHelper.HumanReadableFileSize(1023));
        Assert.Equal("2 K", YJStringHelper.HumanReadableFileSize(2048));
        Assert.Equal("3 M", YJStringHelper.HumanReadableFileSize(3L << 20));
        Assert.Equal("2048 G", YJStringHelper.HumanReadableFileSize(2048L << 30));
    }

    [Fact]
    public void EnDecryptTwiceRestoresTheData()
    {
        var data = new byte[] { 1, 2, 3 };
        // Some bytes change and others, like the 2, stay; running it again restores the input. An
        // empty array must not throw.
        YJEncryptionHelper.EnDecrypt(ref data);
        Assert.Equal(new byte[] { 254, 2, 252 }, data);
        YJEncryptionHelper.EnDecrypt(ref data);
        Assert.Equal(new byte[] { 1, 2, 3 }, data);
        var empty = new byte[0];
        YJEncryptionHelper.EnDecrypt(ref empty);
    }

    [Fact]
    public void AngleCountsTheLeftSideFrom360()
    {
        // The angle runs clockwise from the first vector. A quarter turn to (0,-1) is 90, while
        // (0,1) on the left side gives 360 - 90 = 270, to three decimals.
        Assert.Equal(90f, YJMathHelper.Angle(new Vector2(1, 0), new Vector2(0, -1)), 3);
        Assert.Equal(270f, YJMathHelper.Angle(new Vector2(1, 0), new Vector2(0, 1)), 3);
    }

    [Fact]
    public void MiniJsonValuesConvertToStrings()
    {
        // MiniJSON reads numbers as numbers, so the ToDict helpers turn each value into its string
        // form, giving "1" for 1. An empty list stays empty.
        var dict = MiniJSON.Json.Deserialize("{\"a\": 1, \"b\": \"x\"}").ToDict_Str_Str();
        Assert.Equal(new Dictionary<string, string> { { "a", "1" }, { "b", "x" } }, dict);
        var lists = MiniJSON.Json.Deserialize("{\"l\": [1, \"y\"], \"e\": []}").ToDict_Str_List_Str();
        Assert.Equal(new[] { "1", "y" }, lists["l"]);
        Assert.Empty(lists["e"]);
        Assert.Equal(new[] { "2", "z" }, MiniJSON.Json.Deserialize("[2, \"z\"]").ToDict_List_Str());
    }

    [Fact]
    public void UnityHelperSetsNamedChildrenAndAnimatorHelperMatchesTheState()
    {
        var parent = new GameObject("Parent").transform;
        foreach (var name in new[] { "A", "B" }) new GameObject(name) { transform = { parent = parent } };
        // Names that match no child, like "Missing", are skipped, and a null parent is ignored
        // without throwing.
        YJUnityHelper.SetChildrenActive(parent, false, "A", "Missing");
        Assert.False(parent.Find("A").gameObject.activeSelf);
        Assert.True(parent.Find("B").gameObject.activeSelf);
        YJUnityHelper.SetChildrenActive(null, false, "A");

        // The struct is boxed so that SetValue writes its private state field into the box;
        // unboxing then yields the changed copy.
        object state = new AnimatorStateInfo();
        typeof(AnimatorStateInfo).GetField("state", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(state, "Run");
        Assert.True(YJAnimatorHelper.ContainCurrentState(new List<string> { "Idle", "Run" }, (AnimatorStateInfo)state));
        Assert.False(YJAnimatorHelper.ContainCurrentState(new List<string> { "Idle" }, (AnimatorStateInfo)state));
    }

    [Fact]
    public void JsonDataQuotesOnlyTextAndSerializesWithItsTag()
    {
        // Only text is quoted, with its inner quotes escaped; numbers and booleans are written
        // bare.
        Assert.Equal("\"say \\\"hi\\\"\"", new JSONData("say \"hi\"").ToString());
        Assert.Equal("12", new JSONData(12).ToString());
        Assert.Equal("1.5", new JSONData(1.5f).ToString());
        Assert.Equal("true", new JSONData(true).ToString());

        var stream = new MemoryStream();
        var writer = new BinaryWriter(stream);
        foreach (var node in new[] { new JSONData(12), new JSONData(1.5f), new JSONData(0.123456789), new JSONData(false), new JSONData("x") })
            node.Serialize(writer);
        // The stream is rewound before reading. Each node wrote one tag byte and then its value in
        // BinaryWriter's format, so the reads must follow the same order and types.
        stream.Position = 0;
        var reader = new BinaryReader(stream);
        Assert.Equal(JSONBinaryTag.IntValue, (JSONBinaryTag)reader.ReadByte());
        Assert.Equal(12, reader.ReadInt32());
        Assert.Equal(JSONBinaryTag.FloatValue, (JSONBinaryTag)reader.ReadByte());
        Assert.Equal(1.5f, reader.ReadSingle());
        Assert.Equal(JSONBinaryTag.DoubleValue, (JSONBinaryTag)reader.ReadByte());
        Assert.Equal(0.123456789, reader.ReadDouble());
        Assert.Equal(JSONBinaryTag.BoolValue, (JSONBinaryTag)reader.ReadByte());
        Assert.False(reader.ReadBoolean());
        Assert.Equal(JSONBinaryTag.Value, (JSONBinaryTag)reader.ReadByte());
        Assert.Equal("x", reader.ReadString());
    }
}

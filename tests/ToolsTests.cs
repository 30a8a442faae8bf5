using UnityEngine;
using Xunit;

public class ToolsTests
{
    [Fact]
    public void Job40_HexAndByteConversions()
    {
        // UTF-8 bytes of "球" are E7 90 83.
        Assert.Equal("球", Tools.HexStringToString("E79083"));
        Assert.Equal("AB", Tools.ConvertHexToString("4142"));
        Assert.Equal(new byte[] { 0x01, 0x0A, 0xFF }, Tools.HexToByte("01 0A ff"));
        Assert.Equal("010AFF", Tools.byteToHexStr(new byte[] { 0x01, 0x0A, 0xFF }));
        // Big-endian pair read from index 1: 0x01 0x02 is 258, 0xFF 0xFE is -2.
        Assert.Equal(258, Tools.ByteArrToInt16(new byte[] { 0, 1, 2 }, 1));
        Assert.Equal(-2, Tools.ByteArrToInt16(new byte[] { 0xFF, 0xFE }, 0));
    }

    [Fact]
    public void HexInputsOfOddLength()
    {
        // HexStringToString drops a trailing odd digit; ConvertHexToString pads it with a 0 (0x40 is
        // '@'); HexToByte reads past the end.
        Assert.Equal("A", Tools.HexStringToString("414"));
        Assert.Equal("A@", Tools.ConvertHexToString("414"));
        Assert.ThrowsAny<System.ArgumentOutOfRangeException>(() => Tools.HexToByte("414"));
        Assert.Equal("", Tools.byteToHexStr(null));
    }
}

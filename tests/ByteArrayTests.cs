/*
 * Checks that ByteArray writes each value type and reads it back in the same order, then covers
 * the static big-endian helpers, the sub-range constructor and the clamping of the read position.
 * Writes and reads share one position, so the first test rewinds it before reading in the same
 * sequence.
 */
using Xunit;

public class ByteArrayTests
{
    [Fact]
    public void EachTypeWrittenReadsBack()
    {
        ByteArray bytes = new ByteArray();
        bytes.writeByte(0xAB);
        bytes.writeBool(true);
        bytes.writeBool(false);
        bytes.writeI(-123456);             // little-endian
        bytes.writeI(0x01020304, 4);       // big-endian, as the server sends counts
        bytes.writeI(513, 2);
        bytes.writeL(-9876543210L);
        bytes.writeL(0x0102030405060708L, 8);
        bytes.writeBytes(ByteArray.writeInt(2, 2));  // a 2-byte length in bytes, then UTF-16
        bytes.writeS("牌");
        bytes.writeS("局");
        bytes.writeS("Hi");

        // Every write moved the position to the end, so reading has to start again from 0.
        bytes.position = 0;
        Assert.Equal(0xAB, bytes.readUnsignedByte());
        Assert.True(bytes.readBool());
        Assert.False(bytes.readBool());
        Assert.Equal(-123456, bytes.readInt());
        Assert.Equal(0x01020304, bytes.readInt(4));
        Assert.Equal(513, bytes.readInt(2));
        Assert.Equal(-9876543210L, bytes.readLong());
        Assert.Equal(0x0102030405060708L, bytes.readLong(8));
        Assert.Equal("牌", bytes.readStringByLength());
        Assert.Equal("局", bytes.readString(2));
        Assert.Equal("Hi", bytes.readString());
        // Nothing is left over, so each read took exactly as many bytes as its write put in.
        Assert.Equal(0, bytes.available);
    }

    [Fact]
    public void BigEndianCountsAndTheReadPositionClamp()
    {
        // 256 in three big-endian bytes: the high byte is 0, then 1, then 0.
        Assert.Equal(new byte[] { 0x00, 0x01, 0x00 }, ByteArray.writeInt(256, 3).ToArray());
        // Only the low two bytes of -2 are kept, and both are all ones except the last bit.
        Assert.Equal(new byte[] { 0xFF, 0xFE }, ByteArray.writeLong(-2, 2).ToArray());
        // Offset 1 and length 3 take bytes 2, 3 and 4 of the source.
        ByteArray part = new ByteArray(new ByteArray(new byte[] { 1, 2, 3, 4, 5 }), 1, 3);
        Assert.Equal(new byte[] { 2, 3, 4 }, part.ToArray());
        Assert.Equal(3, part.available);
        part.position = 10;                // past the end: held at the end
        Assert.Equal(3, part.position);
        // Reading at the end gives 0 instead of throwing.
        Assert.Equal(0, part.readUnsignedByte());
        // Four 0xFF bytes read unsigned give 4294967295, not -1.
        Assert.Equal(0xFFFFFFFFu, new ByteArray(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }).readUInt(4));
    }
}

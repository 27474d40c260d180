/*
 * Exercises the QuataNix wrappers end to end through xUnit. Each test calls the static TypeACard,
 * BarCode and PSAM methods in the order a caller would, then checks the bytes they leave in the
 * buffer. The answer length comes back through the ref IntPtr field, and Answer trims the buffer
 * to it, so every check reads only what the last call reported. Card tests first go through
 * SelectCard, since search succeeds only while the field is powered. ValueBlock builds value
 * blocks so the wallet and restore tests can compare whole 16-byte blocks.
 */
using System;
using System.Linq;
using System.Text;
using QuataNix;
using Xunit;

// Each test drives the wrappers as a caller does; .runsettings puts card A1B2C3D4 and a barcode in front of the stand-in.
public class WrapperTests
{
    /// <summary>
    /// Must equal the UID the reader reports on search; the CPU and Desfire resets repeat it after
    /// two leading bytes.
    /// </summary>
    static readonly byte[] Uid = { 0xA1, 0xB2, 0xC3, 0xD4 };
    static readonly byte[] DefaultKey = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
    /// <summary>
    /// An ISO 7816 GET CHALLENGE header asking for 8 bytes, so a good answer is 8 bytes plus the 90
    /// 00 status word.
    /// </summary>
    static readonly byte[] GetChallenge8 = { 0x00, 0x84, 0x00, 0x00, 0x08 };
    IntPtr len = IntPtr.Zero;
    readonly byte[] buffer = new byte[64];

    void SelectCard()
    {
        Assert.True(TypeACard.RFIDPowerOn());
        Assert.True(TypeACard.RFIDSearch(buffer, ref len, 100));
    }

    /// <summary>
    /// Valid only right after a call that set len; a stale len would slice the wrong count of
    /// bytes.
    /// </summary>
    byte[] Answer() => buffer.Take(len.ToInt32()).ToArray();

    /// <summary>
    /// Lays out a 16-byte value block: the value, its bitwise inverse, the value again, then
    /// address, inverse, address, inverse. On a little-endian machine ValueBlock(100, 8) gives 64
    /// 00 00 00, 9B FF FF FF, 64 00 00 00, 08 F7 08 F7.
    /// </summary>
    static byte[] ValueBlock(int value, byte address)
    {
        byte[] v = BitConverter.GetBytes(value);
        return v.Concat(v.Select(b => (byte)~b)).Concat(v)
            .Concat(new[] { address, (byte)~address, address, (byte)~address }).ToArray();
    }

    [Fact]
    public void BarcodeGivesItsBytesAndLength()
    {
        byte[] expected = Encoding.ASCII.GetBytes("6901234567892");
        Assert.True(BarCode.BarCodeRead(buffer, ref len, 100));
        Assert.Equal(expected, Answer());
        // Clearing keeps the second read from passing on bytes left by the first.
        Array.Clear(buffer);
        Assert.True(TypeACard.BarCodeRead(buffer, ref len, 100));
        Assert.Equal(expected, Answer());
    }

    [Fact]
    public void SearchFindsTheCardOnlyWhilePowered()
    {
        SelectCard();
        Assert.Equal(Uid, Answer());
        Assert.True(TypeACard.RFIDPowerOff());
        Assert.False(TypeACard.RFIDSearch(buffer, ref len, 100));
    }

    [Fact]
    public void BlockWrittenWithKeyAReadsBackWithKeyB()
    {
        SelectCard();
        byte[] data = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
        Assert.True(TypeACard.RFIDWrite(4, DefaultKey, TypeACard.KEYA, data, 100));
        Assert.True(TypeACard.RFIDRead(4, DefaultKey, TypeACard.KEYB, buffer, ref len, 100));
        Assert.Equal(data, Answer());
    }

    [Fact]
    public void UltralightPageReadsBack()
    {
        SelectCard();
        byte[] page = { 0xDE, 0xAD, 0xBE, 0xEF };
        Assert.True(TypeACard.ULWrite(5, page, 100));
        Assert.True(TypeACard.ULRead(5, buffer, ref len, 100));
        Assert.Equal(page, Answer());
    }

    [Fact]
    public void WalletIncrementsAndDecrements()
    {
        SelectCard();
        Assert.True(TypeACard.RFIDWrite(8, DefaultKey, TypeACard.KEYA, ValueBlock(100, 8), 100));
        Assert.True(TypeACard.increment(8, DefaultKey, 50, TypeACard.KEYA, 100));
        Assert.True(TypeACard.decrement(8, DefaultKey, 30, TypeACard.KEYA, 100));
        Assert.True(TypeACard.RFIDRead(8, DefaultKey, TypeACard.KEYA, buffer, ref len, 100));
        // 100 plus 50 minus 30 leaves 120, and the address bytes stay 8.
        Assert.Equal(ValueBlock(120, 8), Answer());
    }

    [Fact]
    public void RestoreCopiesAValueBlockWithinItsSector()
    {
        SelectCard();
        Assert.True(TypeACard.RFIDWrite(12, DefaultKey, TypeACard.KEYA, ValueBlock(7, 12), 100));
        Assert.True(TypeACard.RFIDRestore(12, 13, DefaultKey, TypeACard.KEYA, 100));
        Assert.True(TypeACard.RFIDRead(13, DefaultKey, TypeACard.KEYA, buffer, ref len, 100));
        // The copy keeps the source's address bytes, so block 13 holds ValueBlock(7, 12), not
        // ValueBlock(7, 13).
        Assert.Equal(ValueBlock(7, 12), Answer());
    }

    [Fact]
    public void CpuAndDesfireAnswerWithTheUid()
    {
        SelectCard();
        byte[] reset = new byte[] { 0x3B, 0x04 }.Concat(Uid).ToArray();
        Assert.True(TypeACard.CPUReset(buffer, ref len, 100));
        Assert.Equal(reset, Answer());
        Assert.True(TypeACard.DesfireReset(buffer, ref len, 100));
        Assert.Equal(reset, Answer());
        Assert.True(TypeACard.CPUCosCmd(GetChallenge8, GetChallenge8.Length, buffer, ref len, 100));
        // 8 challenge bytes plus 2 status bytes.
        Assert.Equal(10, len.ToInt32());
        Assert.Equal(new byte[] { 0x90, 0x00 }, Answer()[8..]);
    }

    [Fact]
    public void PsamSlotTwoResetsAndAnswersCommands()
    {
        // There is no SelectCard here, so the PSAM slot is reset without powering the RF field.
        Assert.True(PSAM.PSAMReset(PSAM.PSAMCARD_2, PSAM.PSAM_38400, buffer, ref len, 100));
        Assert.Equal(new byte[] { 0x3B, 0x01, 0x02 }, Answer());
        Assert.True(PSAM.PSAMCosCmd(PSAM.PSAMCARD_2, PSAM.PSAM_38400, GetChallenge8, GetChallenge8.Length, buffer, ref len, 100));
        Assert.Equal(new byte[] { 0x90, 0x00 }, Answer()[^2..]);
    }
}

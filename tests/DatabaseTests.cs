/*
 * Checks Database Encode and Decode through its byte Buffer. Reload copies only the bytes into a
 * new Database, so every value read back has passed through the image. Other checks read fixed
 * offsets of the buffer directly.
 */
using System;
using ADMS14;
using Xunit;

public class DatabaseTests
{
    /// <summary>
    /// Sets MemDel and MemUse so Encode writes the channel, and returns it so callers can chain
    /// more settings.
    /// </summary>
    static BandMemory Present(BandMemory mem, decimal rx, string name)
    {
        mem.MemDel = true;
        mem.MemUse = true;
        mem.RxFrq = rx;
        mem.MemName = name;
        return mem;
    }

    /// <summary>
    /// Only the buffer is shared with the copy; no BandMemory object carries over.
    /// </summary>
    static Database Reload(Database db)
    {
        Database copy = new Database();
        db.Buffer.CopyTo(copy.Buffer, 0);
        copy.Decode();
        return copy;
    }

    [Fact]
    public void EncodedImageDecodesIntoTheSameLists()
    {
        Database db = new Database();
        BandMemory ch = Present(db.NormalMemory[0], 145.00625m, "東京タワー");
        ch.Step = 1;                       // 6.25 kHz: the part below 1 kHz comes back
        ch.ShiftDir = 1;
        ch.ShiftFrq = 0.6m;
        ch.Mode = 2; ch.SqlType = 5; ch.DigAnalog = 3; ch.TxOut = 1; ch.ToneFrq = 12; ch.DcsCode = 40;
        ch.PrTone = 17; ch.DcsDim = 2; ch.Smeter = 9; ch.Vibrator = 2; ch.Bell = 4;
        ch.ClockShift = ch.HarfDev = ch.AutoMode = ch.AutoStep = ch.Att = ch.RadioRecv = true;
        ch.Skip = 2; ch.RadioRecvFreq = true;
        ch.Bank[0] = ch.Bank[23] = true;
        // Index 899 is channel 900, the last normal channel.
        BandMemory up = Present(db.NormalMemory[899], 433.0125m, "UP");
        up.Step = 4; up.ShiftDir = 2; up.ShiftFrq = 5m;
        BandMemory split = Present(db.PmsMemory[3], 438.5m, "SPLIT");
        // ShiftDir 3 keeps a transmit frequency that is independent of RxFrq and ShiftFrq.
        split.ShiftDir = 3; split.TxFrq = 145.25m;
        Present(db.WxMemory[2], 162.55m, "WX3").Bank[5] = true;
        Present(db.FireFMemory[85], 154.43m, "FIRE").Bank[5] = true;
        db.MemoryBank[4].BankName = "バンク";
        db.DtmfMemory[1].Code = "0123456789ABCD*#";
        db.Mag[0].Class = db.Mag[7].Class = true;
        db.PmgOn = 1; db.VolLevel = 20;
        db.ScanWidth_AbandVfo = 1; db.ScanWidth_AbandMemory = 2; db.ScanWidth_BbandVfo = 3; db.ScanWidth_BbandMemory = 4;
        db.Encode();

        Database back = Reload(db);

        BandMemory got = back.NormalMemory[0];
        Assert.True(got.MemDel && got.MemUse && got.RadioRecvFreq);
        Assert.Equal(2, got.Skip);
        Assert.Equal(145.00625m, got.RxFrq);
        // ShiftDir 1 subtracts the shift: 145.00625 − 0.6 = 144.40625.
        Assert.Equal(144.40625m, got.TxFrq);
        Assert.Equal(0.6m, got.ShiftFrq);
        Assert.Equal("東京タワー", got.MemName);
        // Five two-byte Shift_JIS characters give 10.
        Assert.Equal(10, got.MemNameWidth);
        Assert.Equal(new[] { 1, 2, 5, 3, 1, 12, 40, 17, 2, 9, 2, 4 },
            new[] { got.Step, got.Mode, got.SqlType, got.DigAnalog, got.TxOut, got.ToneFrq, got.DcsCode, got.PrTone, got.DcsDim, got.Smeter, got.Vibrator, got.Bell });
        Assert.True(got.ClockShift && got.HarfDev && got.AutoMode && got.AutoStep && got.Att && got.RadioRecv);
        Assert.True(got.Bank[0] && got.Bank[23] && !got.Bank[1]);
        Assert.Equal(433.0125m, back.NormalMemory[899].RxFrq);
        // ShiftDir 2 adds the shift: 433.0125 + 5 = 438.0125.
        Assert.Equal(438.0125m, back.NormalMemory[899].TxFrq);
        Assert.Equal(145.25m, back.PmsMemory[3].TxFrq);
        Assert.Equal("SPLIT", back.PmsMemory[3].MemName);
        Assert.Equal("WX3", back.WxMemory[2].MemName);
        // TxFrq was never set, yet it comes back equal to RxFrq.
        Assert.Equal(162.55m, back.WxMemory[2].TxFrq);
        Assert.True(back.WxMemory[2].Bank[5] && back.FireFMemory[85].Bank[5]);
        Assert.Equal(154.43m, back.FireFMemory[85].RxFrq);
        Assert.Equal("バンク", back.MemoryBank[4].BankName);
        Assert.Equal("0123456789ABCD*#", back.DtmfMemory[1].Code);
        Assert.True(back.Mag[0].Class && back.Mag[7].Class && !back.Mag[3].Class);
        Assert.Equal(new[] { 1, 20, 1, 2, 3, 4 },
            new[] { back.PmgOn, back.VolLevel, back.ScanWidth_AbandVfo, back.ScanWidth_AbandMemory, back.ScanWidth_BbandVfo, back.ScanWidth_BbandMemory });
    }

    [Fact]
    public void BankMarkersFollowTheMembersFrequencies()
    {
        Database db = new Database();
        db.Encode();
        // With no bank members, the 48 bytes from MEM_CH_DIR_SIZE and the six addresses below are
        // all 0xFF.
        for (int i = 0; i < 48; i++)
            Assert.Equal(0xFF, db.Buffer[Database.MEM_CH_DIR_SIZE + i]);
        Assert.All(new[] { 1610, 1611, 1866, 1867, 2122, 2123 }, a => Assert.Equal(0xFF, db.Buffer[a]));

        Present(db.NormalMemory[10], 433m, null).Bank[2] = true;
        Present(db.NormalMemory[11], 1.0m, null).Bank[1] = true;
        Present(db.NormalMemory[12], 30m, null).Bank[7] = true;
        db.Encode();
        // Banks 2 and 3 have members here and get zero bytes, while banks 1 and 4 keep 0xFF.
        Assert.Equal(new byte[] { 0xFF, 0xFF, 0, 0, 0, 0, 0xFF, 0xFF }, Slice(db.Buffer, Database.MEM_CH_DIR_SIZE, 8));
        // These bytes take the zero-based bank of a member picked by frequency. 30 MHz in bank 8
        // writes 7 at 1610, 433 MHz writes 2 at 1866 and 1994, and 1.0 MHz writes 1 at 2122 and
        // 2250.
        Assert.Equal(new byte[] { 0, 7, 0, 0 }, Slice(db.Buffer, 1610, 4));
        Assert.Equal(new byte[] { 0, 2, 0, 0 }, Slice(db.Buffer, 1866, 4));
        Assert.Equal(new byte[] { 0, 2, 0, 0 }, Slice(db.Buffer, 1994, 4));
        Assert.Equal(new byte[] { 0, 1, 0, 0 }, Slice(db.Buffer, 2122, 4));
        Assert.Equal(new byte[] { 0, 1, 0, 0 }, Slice(db.Buffer, 2250, 4));

        Database fm = new Database();
        Present(fm.NormalMemory[0], 80m, null).Bank[3] = true;
        fm.Encode();
        // Under the default settings, an 80 MHz member of bank 4 writes 3 at 2123.
        Assert.Equal(3, fm.Buffer[2123]);
        try
        {
            // With CpuType and CountryType set to 2, 80 MHz no longer sets the byte but 88 MHz
            // does.
            Settings.Instance.CpuType = 2;
            Settings.Instance.CountryType = 2;
            fm = new Database();
            Present(fm.NormalMemory[0], 80m, null).Bank[3] = true;
            fm.Encode();
            Assert.Equal(0xFF, fm.Buffer[2123]);
            fm.NormalMemory[0].RxFrq = 88m;
            fm.Encode();
            Assert.Equal(3, fm.Buffer[2123]);
        }
        finally
        {
            // Settings is a shared singleton, so it is reset for the other tests.
            Settings.Instance.CpuType = 0;
            Settings.Instance.CountryType = 0;
        }
    }

    [Fact]
    public void ChannelWhoseMemDelIsFalseIsNeitherWrittenNorRead()
    {
        Database db = new Database();
        db.NormalMemory[5].RxFrq = 145m;
        db.NormalMemory[5].MemName = "GONE";
        db.Encode();
        // Each normal channel takes 32 bytes from NORMALMEM_ADDR; without MemDel they stay zero,
        // even though RxFrq and MemName were set.
        Assert.All(Slice(db.Buffer, Database.NORMALMEM_ADDR + 5 * 32, 32), b => Assert.Equal(0, b));

        Present(db.NormalMemory[5], 145m, "KEPT");
        db.Encode();
        // The record bytes still hold data, but Decode leaves the channel at its defaults.
        db.Buffer[5] &= 0xFE;              // the directory marks it absent again
        BandMemory back = Reload(db).NormalMemory[5];
        Assert.False(back.MemDel);
        Assert.Null(back.MemName);
        Assert.Equal(0m, back.RxFrq);
    }

    [Fact]
    public void ShiftDirOutsideZeroToThreeThrows()
    {
        Database db = new Database();
        Present(db.NormalMemory[0], 145m, null).ShiftDir = 4;
        Assert.Throws<FormatException>(() => db.Encode());

        db = new Database();
        // A VFO entry is checked without Present, so its ShiftDir is validated even when MemDel is
        // false.
        db.VfoBMemory[9].ShiftDir = 4;
        Assert.Throws<FormatException>(() => db.Encode());
    }

    [Fact]
    public void BandRecordsKeepDigAnalogSevenAndEndWithTheirChecksum()
    {
        Database db = new Database();
        db.VfoAMemory[6].DigAnalog = 3;
        db.VfoAMemory[6].RxFrq = 145.5m;
        db.HomeMemory[3].MemName = "HOME";
        db.VolLevel = 12;
        db.Encode();
        // The 3-bit field in bits 4 to 6 of byte 54 holds 7, although DigAnalog was set to 3.
        Assert.Equal(7, (db.Buffer[Database.BANDA_ADDR + 54] & 0x70) >> 4);
        foreach (int addr in new[] { Database.BANDA_ADDR, Database.BANDB_ADDR, Database.RBAND_ADDR })
        {
            // The last byte of each 128-byte record is the low byte of the sum of the first 127.
            // The non-zero sum ensures the records are not just zeros.
            int sum = 0;
            for (int i = 0; i < 127; i++)
                sum += db.Buffer[addr + i];
            Assert.NotEqual(0, sum);
            Assert.Equal((byte)sum, db.Buffer[addr + 127]);
        }
    }

    [Fact]
    public void EmptyDtmfCodeIsWrittenAsFFAndReadBackEmpty()
    {
        Database db = new Database();
        db.DtmfMemory[0].Code = "";
        db.DtmfMemory[1].Code = "12#";
        db.Encode();
        // An empty code fills all 16 bytes with 0xFF.
        Assert.All(Slice(db.Buffer, Database.DTMF_ADDR, 16), b => Assert.Equal(0xFF, b));
        // "12#" becomes 1, 2 and 0x0F, then 0xFF padding.
        Assert.Equal(new byte[] { 1, 2, 0x0F, 0xFF }, Slice(db.Buffer, Database.DTMF_ADDR + 16, 4));
        Database back = Reload(db);
        Assert.Equal("", back.DtmfMemory[0].Code);
        Assert.Equal("12#", back.DtmfMemory[1].Code);
    }

    [Fact]
    public void NamesLongerThanTheFieldAreCutWithoutSplittingATwoByteCharacter()
    {
        Database db = new Database();
        Present(db.NormalMemory[0], 145m, "Aあいうえおかきくけ");
        db.Encode();
        BandMemory back = Reload(db).NormalMemory[0];
        // 1 + 7 × 2 = 15 of 16 bytes; く would need 17.
        Assert.Equal("Aあいうえおかき", back.MemName);
        Assert.Equal(15, back.MemNameWidth);
    }

    /// <summary>
    /// Copies count bytes from start so whole ranges can be compared at once.
    /// </summary>
    static byte[] Slice(byte[] data, int start, int count)
    {
        byte[] part = new byte[count];
        Array.Copy(data, start, part, 0, count);
        return part;
    }
}

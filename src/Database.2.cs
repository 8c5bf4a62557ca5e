/*
 * Rebuilds and reads parts of the radio memory image held in db.dat from and into the Database
 * memory lists. MemoryBankNum.Encode resets its regions to 0xFF. It then packs, for each of 24
 * banks, one big-endian two-byte word per member drawn from ten lists, and records bank indices in
 * fixed byte pairs. MemoryChDir walks a directory of one flag byte per channel, from its address
 * through the lists in a fixed order with fixed gaps. Its Decode unpacks those bits into
 * per-channel properties and its Encode writes them back through db.Bitset, so the two must step
 * through identical offsets. Aprs only keeps the shared Database and its address.
 */
using System;
using System.IO.Ports;
using System.Runtime.CompilerServices;

namespace ADMS14
{
public partial class Database
{
partial class MemoryBankNum : Converter
{
/// <summary>
/// Works in three passes over db.dat. First it sets every byte it owns to 0xFF. Then, for each of
/// the 24 banks, it appends one word per list entry whose Bank flag for that bank is set. Alongside
/// that it marks which banks are used. Only entries with a set Bank flag produce data, and every
/// other slot it owns reads 0xFFFF afterwards.
/// </summary>
public void Encode()
{
    
int eaa = ADDR;
// Each fixed group is four byte pairs: two pairs that receive a bank number and two that are
// zeroed with them. A group stays 0xFFFF only when no bank qualifies for it.
db.dat[1610] = 255;
db.dat[1611] = 255;
db.dat[1738] = 255;
db.dat[1739] = 255;
db.dat[1612] = 255;
db.dat[1613] = 255;
db.dat[1740] = 255;
db.dat[1741] = 255;
db.dat[1866] = 255;
db.dat[1867] = 255;
db.dat[1994] = 255;
db.dat[1995] = 255;
db.dat[1868] = 255;
db.dat[1869] = 255;
db.dat[1996] = 255;
db.dat[1997] = 255;
db.dat[2122] = 255;
db.dat[2123] = 255;
db.dat[2250] = 255;
db.dat[2251] = 255;
db.dat[2124] = 255;
db.dat[2125] = 255;
db.dat[2252] = 255;
db.dat[2253] = 255;
// These 48 bytes are 24 two-byte bank flags starting at MEM_CH_DIR_SIZE. A bank's pair drops from
// 0xFFFF to 0x0000 once that bank gets its first member, and unused banks keep 0xFFFF.
for (int cnt = 0; cnt < 48; cnt++)
{
db.dat[MEM_CH_DIR_SIZE + cnt] = 255;
}

// Fills every slot of all 24 bank tables with 0xFFFF, so slots after a bank's last member read as
// empty. Each bank has PMSMEMCHNUM two-byte slots, and the tables lie back to back from ADDR.
for (int cntBank = 0; cntBank < 24; cntBank++)
{
for (int cnt = 0; cnt < PMSMEMCHNUM; cnt++)
{
db.dat[eaa + 0] = 255;
db.dat[eaa + 1] = 255;
eaa += 2;

}
}

eaa = ADDR;


// posi holds, per bank, the byte offset of that bank's next free slot. It starts at 0 and grows by
// 2 for each member written.
int[] posi = new  int[24];




// For each bank the lists are scanned in a fixed order: Normal, Wx, Jr, Vhf, AmFm, Slpr, Tanpa,
// MicC, Rescue, FireF. That is the order members appear in the bank table. Banks are visited in
// ascending order and each hit overwrites the fixed pairs, so each pair ends holding the highest
// bank index that had a qualifying member.
for (int cnt = 0; cnt < 24; cnt++)
{
posi[cnt] = 0;
for (int cnt1 = 0; cnt1 < db.NormalMemory.Count; cnt1++)
{
if (db.NormalMemory[cnt1].Bank[cnt] == true)
{
int _MemoryType = 0;
int _MemoryNumber = cnt1;
// The word is the list type shifted left by FIREFMEM plus the entry's index within its list.
// Convert.ToUInt16 throws OverflowException if the sum exceeds 65535. It is stored high byte
// first, so 0x1A05 becomes 0x1A then 0x05.
UInt16 _MemoryBank = Convert.ToUInt16((_MemoryType << FIREFMEM) + _MemoryNumber);
// Slot address is ADDR, plus the bank's table start, plus posi. For example, the third member of
// bank 2 has posi 4 and lands at ADDR + 2*PMSMEMCHNUM*2 + 4.
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 0] = (byte)((_MemoryBank & 0xFF00) >> 8);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 1] = (byte)(_MemoryBank & 0x00FF);

// cnt is below 24, so the high byte written here is always 0 and the low byte is the bank index.
db.dat[1610] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1611] = (byte)(cnt & 0x00FF);
db.dat[1738] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1739] = (byte)(cnt & 0x00FF);

db.dat[1612] = 0;
db.dat[1613] = 0;
db.dat[1740] = 0;
db.dat[1741] = 0;

// A Normal entry with RxFrq from 108 up to, but not including, 580 also marks the group at 1866.
// The ranges tested below do not overlap this one, so one Normal entry marks at most one of the
// two extra groups.
if (new Decimal(108) <= db.NormalMemory[cnt1].RxFrq && db.NormalMemory[cnt1].RxFrq < new Decimal(580))
{
db.dat[1866] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1867] = (byte)(cnt & 0x00FF);
db.dat[1994] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1995] = (byte)(cnt & 0x00FF);

db.dat[1868] = 0;
db.dat[1869] = 0;
db.dat[1996] = 0;
db.dat[1997] = 0;

}


// With four decimal places this constructor gives 76.0000. CPU types 2 and 3 together with country
// type 2 raise this lower bound to 88.0000.
Decimal Freq76 = new Decimal(760000, 0, 0, false, 4);
if(Settings.Instance.CpuType == 2 || Settings.Instance.CpuType == 3)
{
    if(Settings.Instance.CountryType == 2)
    {
    Freq76 = new Decimal(880000, 0, 0, false, 4);
    }
}

// The group at 2122 takes Normal entries with RxFrq in [0.504, 1.8) or in [Freq76, 108). Because
// && binds tighter than ||, these are two separate ranges.
if(new Decimal(5040, 0, 0, false, 4) <= db.NormalMemory[cnt1].RxFrq && db.NormalMemory[cnt1].RxFrq < new Decimal(18, 0, 0, false, 1)
 || Freq76 <=db.NormalMemory[cnt1].RxFrq && db.NormalMemory[cnt1].RxFrq < new Decimal(108))
{
db.dat[2122] = (byte)((cnt & 0xFF00) >> 8);
db.dat[2123] = (byte)(cnt & 0x00FF);
db.dat[2250] = (byte)((cnt & 0xFF00) >> 8);
db.dat[2251] = (byte)(cnt & 0x00FF);


db.dat[2124] = 0;
db.dat[2125] = 0;
db.dat[2252] = 0;
db.dat[2253] = 0;
}


// Marks bank cnt as holding at least one member. Writing zero again for later members changes
// nothing.
db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 0] = 0;
db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 1] = 0;
posi[cnt] += 2;



}
}



// Wx entries use type 3 and always mark the group at 1866, with no frequency test. Jr, Vhf, Slpr,
// MicC, Rescue and FireF below do the same with their own type numbers.
for (int cnt1 = 0; cnt1 < db.WxMemory.Count; cnt1++)
{
if (db.WxMemory[cnt1].Bank[cnt] == true)
{
int _MemoryType = 3;
int _MemoryNumber = cnt1;
UInt16 _MemoryBank = Convert.ToUInt16((_MemoryType << FIREFMEM) + _MemoryNumber);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 0] = (byte)((_MemoryBank & 0xFF00) >> 8);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 1] = (byte)(_MemoryBank & 0x00FF);

db.dat[1610] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1611] = (byte)(cnt & 0x00FF);
db.dat[1738] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1739] = (byte)(cnt & 0x00FF);

db.dat[1612] = 0;
db.dat[1613] = 0;
db.dat[1740] = 0;
db.dat[1741] = 0;


db.dat[1866] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1867] = (byte)(cnt & 0x00FF);
db.dat[1994] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1995] = (byte)(cnt & 0x00FF);

db.dat[1868] = 0;
db.dat[1869] = 0;
db.dat[1996] = 0;
db.dat[1997] = 0;


db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 0] = 0;
db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 1] = 0;
posi[cnt] += 2;
}
}

for (int cnt1 = 0; cnt1 < db.JrMemory.Count; cnt1++)
{
if (db.JrMemory[cnt1].Bank[cnt] == true)
{
int _MemoryType = 4;
int _MemoryNumber = cnt1;
UInt16 _MemoryBank = Convert.ToUInt16((_MemoryType << FIREFMEM) + _MemoryNumber);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 0] = (byte)((_MemoryBank & 0xFF00) >> 8);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 1] = (byte)(_MemoryBank & 0x00FF);

db.dat[1610] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1611] = (byte)(cnt & 0x00FF);
db.dat[1738] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1739] = (byte)(cnt & 0x00FF);

db.dat[1612] = 0;
db.dat[1613] = 0;
db.dat[1740] = 0;
db.dat[1741] = 0;


db.dat[1866] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1867] = (byte)(cnt & 0x00FF);
db.dat[1994] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1995] = (byte)(cnt & 0x00FF);

db.dat[1868] = 0;
db.dat[1869] = 0;
db.dat[1996] = 0;
db.dat[1997] = 0;


db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 0] = 0;
db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 1] = 0;
posi[cnt] += 2;
}
}

for (int cnt1 = 0; cnt1 < db.VhfMemory.Count; cnt1++)
{
if (db.VhfMemory[cnt1].Bank[cnt] == true)
{
int _MemoryType = 5;
int _MemoryNumber = cnt1;
UInt16 _MemoryBank = Convert.ToUInt16((_MemoryType << FIREFMEM) + _MemoryNumber);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 0] = (byte)((_MemoryBank & 0xFF00) >> 8);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 1] = (byte)(_MemoryBank & 0x00FF);

db.dat[1610] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1611] = (byte)(cnt & 0x00FF);
db.dat[1738] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1739] = (byte)(cnt & 0x00FF);

db.dat[1612] = 0;
db.dat[1613] = 0;
db.dat[1740] = 0;
db.dat[1741] = 0;


db.dat[1866] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1867] = (byte)(cnt & 0x00FF);
db.dat[1994] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1995] = (byte)(cnt & 0x00FF);

db.dat[1868] = 0;
db.dat[1869] = 0;
db.dat[1996] = 0;
db.dat[1997] = 0;



db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 0] = 0;
db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 1] = 0;
posi[cnt] += 2;
}
}

// AmFm entries use type 6 and mark the group at 2122 instead of the one at 1866.
for (int cnt1 = 0; cnt1 < db.AmFmMemory.Count; cnt1++)
{
if (db.AmFmMemory[cnt1].Bank[cnt] == true)
{
int _MemoryType = 6;
int _MemoryNumber = cnt1;
UInt16 _MemoryBank = Convert.ToUInt16((_MemoryType << FIREFMEM) + _MemoryNumber);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 0] = (byte)((_MemoryBank & 0xFF00) >> 8);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 1] = (byte)(_MemoryBank & 0x00FF);

db.dat[1610] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1611] = (byte)(cnt & 0x00FF);
db.dat[1738] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1739] = (byte)(cnt & 0x00FF);

db.dat[1612] = 0;
db.dat[1613] = 0;
db.dat[1740] = 0;
db.dat[1741] = 0;

db.dat[2122] = (byte)((cnt & 0xFF00) >> 8);
db.dat[2123] = (byte)(cnt & 0x00FF);
db.dat[2250] = (byte)((cnt & 0xFF00) >> 8);
db.dat[2251] = (byte)(cnt & 0x00FF);

db.dat[2124] = 0;
db.dat[2125] = 0;
db.dat[2252] = 0;
db.dat[2253] = 0;



db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 0] = 0;
db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 1] = 0;
posi[cnt] += 2;
}
}
for (int cnt1 = 0; cnt1 < db.SlprMemory.Count; cnt1++)
{
if (db.SlprMemory[cnt1].Bank[cnt] == true)
{
int _MemoryType = 7;
int _MemoryNumber = cnt1;
UInt16 _MemoryBank = Convert.ToUInt16((_MemoryType << FIREFMEM) + _MemoryNumber);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 0] = (byte)((_MemoryBank & 0xFF00) >> 8);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 1] = (byte)(_MemoryBank & 0x00FF);

db.dat[1610] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1611] = (byte)(cnt & 0x00FF);
db.dat[1738] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1739] = (byte)(cnt & 0x00FF);

db.dat[1612] = 0;
db.dat[1613] = 0;
db.dat[1740] = 0;
db.dat[1741] = 0;


db.dat[1866] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1867] = (byte)(cnt & 0x00FF);
db.dat[1994] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1995] = (byte)(cnt & 0x00FF);

db.dat[1868] = 0;
db.dat[1869] = 0;
db.dat[1996] = 0;
db.dat[1997] = 0;


db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 0] = 0;
db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 1] = 0;
posi[cnt] += 2;
}
}

// Tanpa entries use type 8 and mark only the first group, at 1610 and 1738.
for (int cnt1 = 0; cnt1 < db.TanpaMemory.Count; cnt1++)
{
if (db.TanpaMemory[cnt1].Bank[cnt] == true)
{
int _MemoryType = 8;
int _MemoryNumber = cnt1;
UInt16 _MemoryBank = Convert.ToUInt16((_MemoryType << FIREFMEM) + _MemoryNumber);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 0] = (byte)((_MemoryBank & 0xFF00) >> 8);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 1] = (byte)(_MemoryBank & 0x00FF);

db.dat[1610] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1611] = (byte)(cnt & 0x00FF);
db.dat[1738] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1739] = (byte)(cnt & 0x00FF);

db.dat[1612] = 0;
db.dat[1613] = 0;
db.dat[1740] = 0;
db.dat[1741] = 0;




db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 0] = 0;
db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 1] = 0;
posi[cnt] += 2;
}
}

for (int cnt1 = 0; cnt1 < db.MicCMemory.Count; cnt1++)
{
if (db.MicCMemory[cnt1].Bank[cnt] == true)
{
int _MemoryType = 9;
int _MemoryNumber = cnt1;
UInt16 _MemoryBank = Convert.ToUInt16((_MemoryType << FIREFMEM) + _MemoryNumber);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 0] = (byte)((_MemoryBank & 0xFF00) >> 8);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 1] = (byte)(_MemoryBank & 0x00FF);

db.dat[1610] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1611] = (byte)(cnt & 0x00FF);
db.dat[1738] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1739] = (byte)(cnt & 0x00FF);

db.dat[1612] = 0;
db.dat[1613] = 0;
db.dat[1740] = 0;
db.dat[1741] = 0;


db.dat[1866] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1867] = (byte)(cnt & 0x00FF);
db.dat[1994] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1995] = (byte)(cnt & 0x00FF);

db.dat[1868] = 0;
db.dat[1869] = 0;
db.dat[1996] = 0;
db.dat[1997] = 0;




db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 0] = 0;
db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 1] = 0;
posi[cnt] += 2;
}
}


for (int cnt1 = 0; cnt1 < db.RescueMemory.Count; cnt1++)
{
if (db.RescueMemory[cnt1].Bank[cnt] == true)
{
int _MemoryType = 10;
int _MemoryNumber = cnt1;
UInt16 _MemoryBank = Convert.ToUInt16((_MemoryType << FIREFMEM) + _MemoryNumber);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 0] = (byte)((_MemoryBank & 0xFF00) >> 8);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 1] = (byte)(_MemoryBank & 0x00FF);

db.dat[1610] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1611] = (byte)(cnt & 0x00FF);
db.dat[1738] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1739] = (byte)(cnt & 0x00FF);

db.dat[1612] = 0;
db.dat[1613] = 0;
db.dat[1740] = 0;
db.dat[1741] = 0;


db.dat[1866] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1867] = (byte)(cnt & 0x00FF);
db.dat[1994] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1995] = (byte)(cnt & 0x00FF);

db.dat[1868] = 0;
db.dat[1869] = 0;
db.dat[1996] = 0;
db.dat[1997] = 0;




db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 0] = 0;
db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 1] = 0;
posi[cnt] += 2;
}
}

for (int cnt1 = 0; cnt1 < db.FireFMemory.Count; cnt1++)
{
if (db.FireFMemory[cnt1].Bank[cnt] == true)
{
// FireF uses FIREFMEM both as its type and as the shift, so its word is FIREFMEM << FIREFMEM plus
// the index.
int _MemoryType = FIREFMEM;
int _MemoryNumber = cnt1;
UInt16 _MemoryBank = Convert.ToUInt16((_MemoryType << FIREFMEM) + _MemoryNumber);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 0] = (byte)((_MemoryBank & 0xFF00) >> 8);
db.dat[eaa + posi[cnt] + cnt * PMSMEMCHNUM * 2 + 1] = (byte)(_MemoryBank & 0x00FF);

db.dat[1610] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1611] = (byte)(cnt & 0x00FF);
db.dat[1738] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1739] = (byte)(cnt & 0x00FF);

db.dat[1612] = 0;
db.dat[1613] = 0;
db.dat[1740] = 0;
db.dat[1741] = 0;


db.dat[1866] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1867] = (byte)(cnt & 0x00FF);
db.dat[1994] = (byte)((cnt & 0xFF00) >> 8);
db.dat[1995] = (byte)(cnt & 0x00FF);

db.dat[1868] = 0;
db.dat[1869] = 0;
db.dat[1996] = 0;
db.dat[1997] = 0;



db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 0] = 0;
db.dat[MEM_CH_DIR_SIZE + cnt * 2 + 1] = 0;
posi[cnt] += 2;
}
}
}
}
}
/// <summary>
/// Maps one flag byte per channel between the memory lists and db.dat, starting at ADDR. Decode and
/// Encode walk the same lists and gaps in the same order. A change to any offset step in one must
/// be mirrored in the other, or every later list would read or write the wrong byte.
/// </summary>
class MemoryChDir : Converter
{
readonly   int ADDR;
Database db;
/// <summary>
/// Leaves db null and ADDR zero. Decode and Encode dereference db, so they need the two-argument
/// constructor.
/// </summary>
public MemoryChDir()
{
}
public MemoryChDir(Database db, int address)
{
this.db = db;
this.ADDR = address;
}

/// <summary>
/// Example of one byte, 0x4E. Bit 0 is clear, so MemDel is false. Bit 1 is set, so MemUse is false,
/// since that bit is inverted. Bits 2-3 equal 3, so Skip is 3. Bit 6 is set, so RadioRecvFreq is
/// true, and bit 7 is clear. Bits 4 and 5 are not read.
/// </summary>
public void Decode()
{
    int adr = ADDR;

    for (int cnt = 0; cnt < db.NormalMemory.Count; cnt++)
	{
	db.NormalMemory[cnt].MemDel = Convert.ToBoolean(db.dat[adr + 0] & 0x01) ;
	db.NormalMemory[cnt].MemUse = !Convert.ToBoolean((db.dat[adr + 0] & 0x02) >> 1);
	db.NormalMemory[cnt].Skip = (db.dat[adr + 0] & 0x0C) >> 2;
	db.NormalMemory[cnt].RadioRecvFreq = Convert.ToBoolean(db.dat[adr + 0] & 0x40);
	db.NormalMemory[cnt].BbandRecvNone = Convert.ToBoolean(db.dat[adr + 0] & 0x80);
	adr++;
	}

    for (int cnt = 0; cnt < db.SkipMemory.Count; cnt++)
	{
	db.SkipMemory[cnt].MemDel = Convert.ToBoolean(db.dat[adr + 0] & 0x01);
	db.SkipMemory[cnt].MemUse = !Convert.ToBoolean((db.dat[adr + 0] & 0x02) >> 1);
	db.SkipMemory[cnt].Skip = (db.dat[adr + 0] & 0x0C) >> 2;
	db.SkipMemory[cnt].RadioRecvFreq = Convert.ToBoolean(db.dat[adr + 0] & 0x40);
	db.SkipMemory[cnt].BbandRecvNone = Convert.ToBoolean(db.dat[adr + 0] & 0x80);
	adr++;
	}

    // One byte between the SkipMemory region and the Pms region is passed over.
    adr++;

    for (int cnt = 0; cnt < db.PmsMemory.Count; cnt++)
	{
	db.PmsMemory[cnt].MemDel = Convert.ToBoolean(db.dat[adr + 0] & 0x01);
	db.PmsMemory[cnt].MemUse = !Convert.ToBoolean((db.dat[adr + 0] & 0x02) >> 1);
	db.PmsMemory[cnt].Skip = (db.dat[adr + 0] & 0x0C) >> 2;
	db.PmsMemory[cnt].RadioRecvFreq = Convert.ToBoolean(db.dat[adr + 0] & 0x40);
	db.PmsMemory[cnt].BbandRecvNone = Convert.ToBoolean(db.dat[adr + 0] & 0x80);
	adr++;
	}

    // From Pmg onward only the Skip bits are read. MemDel and MemUse are forced to deleted and
    // unused whatever the byte holds, and RadioRecvFreq and BbandRecvNone keep their previous
    // values.
    for (int cnt = 0; cnt < db.PmgMemory.Count; cnt++)
	{
	db.PmgMemory[cnt].MemDel = true;
	db.PmgMemory[cnt].MemUse = false;
	db.PmgMemory[cnt].Skip = (db.dat[adr + 0] & 0x0C) >> 2;
	adr++;
	}
    
    // Three bytes after the Pmg region are passed over before Wx begins.
    adr += 3;

    for (int cnt = 0; cnt < db.WxMemory.Count; cnt++)
	{
	db.WxMemory[cnt].MemDel = true;
	db.WxMemory[cnt].MemUse = false;
	db.WxMemory[cnt].Skip = (db.dat[adr + 0] & 0x0C) >> 2;
	adr++;
	}
    for (int cnt = 0; cnt < db.JrMemory.Count; cnt++)
	{
	db.JrMemory[cnt].MemDel = true;
	db.JrMemory[cnt].MemUse = false;
	db.JrMemory[cnt].Skip = (db.dat[adr + 0] & 0x0C) >> 2;
	adr++;
	}
    // Jr occupies a 20-byte region whatever its count, so the unused tail is skipped to reach Vhf;
    // with 12 Jr entries, 8 bytes are skipped. Vhf (60 bytes) and MicC (20 bytes) are padded the
    // same way. Pmg, Wx and Slpr take exactly one byte per entry.
    adr += (20 - db.JrMemory.Count);
    for (int cnt = 0; cnt < db.VhfMemory.Count; cnt++)
	{
	db.VhfMemory[cnt].MemDel = true;
	db.VhfMemory[cnt].MemUse = false;
	db.VhfMemory[cnt].Skip = (db.dat[adr + 0] & 0x0C) >> 2;
	adr++;
	}
    adr += (60 - db.VhfMemory.Count);
    for (int cnt = 0; cnt < db.SlprMemory.Count; cnt++)
	{
	db.SlprMemory[cnt].MemDel = true;
	db.SlprMemory[cnt].MemUse = false;
	db.SlprMemory[cnt].Skip = (db.dat[adr + 0] & 0x0C) >> 2;
	adr++;
	}

    for (int cnt = 0; cnt < db.MicCMemory.Count; cnt++)
	{
	db.MicCMemory[cnt].MemDel = true;
	db.MicCMemory[cnt].MemUse = false;
	db.MicCMemory[cnt].Skip = (db.dat[adr + 0] & 0x0C) >> 2;
	adr++;
	}

    adr += (20 - db.MicCMemory.Count);
    for (int cnt = 0; cnt < db.RescueMemory.Count; cnt++)
	{
	db.RescueMemory[cnt].MemDel = true;
	db.RescueMemory[cnt].MemUse = false;
	db.RescueMemory[cnt].Skip = (db.dat[adr + 0] & 0x0C) >> 2;
	adr++;
	}
    for (int cnt = 0; cnt < db.FireFMemory.Count; cnt++)
	{
	db.FireFMemory[cnt].MemDel = true;
	db.FireFMemory[cnt].MemUse = false;
	db.FireFMemory[cnt].Skip = (db.dat[adr + 0] & 0x0C) >> 2;
	adr++;
	}
    adr += (86 - db.FireFMemory.Count);


    // other memories not saved in eeprom
	for (int cnt = 0; cnt < db.VfoAMemory.Count; cnt++)
	{
		db.VfoAMemory[cnt].MemDel = true;
		db.VfoAMemory[cnt].MemUse = false;
	}
	for (int cnt = 0; cnt < db.VfoBMemory.Count; cnt++)
	{
		db.VfoBMemory[cnt].MemDel = true;
		db.VfoBMemory[cnt].MemUse = false;
	}
	for (int cnt = 0; cnt < db.HomeMemory.Count; cnt++)
	{
		db.HomeMemory[cnt].MemDel = true;
		db.HomeMemory[cnt].MemUse = false;
	}
	for (int cnt = 0; cnt < db.AmFmMemory.Count; cnt++)
	{
		db.AmFmMemory[cnt].MemDel = true;
		db.AmFmMemory[cnt].MemUse = false;
	}
	for (int cnt = 0; cnt < db.TanpaMemory.Count; cnt++)
	{
		db.TanpaMemory[cnt].MemDel = true;
		db.TanpaMemory[cnt].MemUse = false;
	}
}
/// <summary>
/// Writes back through db.Bitset at the same offsets and with the same masks that Decode reads.
/// Normal, Skip and Pms entries pass all five fields, with MemUse inverted as in Decode. Gap and
/// padding bytes are never passed to Bitset, and VfoA, VfoB, Home, AmFm and Tanpa have no bytes
/// here.
/// </summary>
public void Encode()
{
    int adr = ADDR;

    for (int cnt = 0; cnt < db.NormalMemory.Count; cnt++)
	{
	db.Bitset(adr + 0, Convert.ToInt32(db.NormalMemory[cnt].MemDel), 0x01);
	db.Bitset(adr + 0, Convert.ToInt32(!db.NormalMemory[cnt].MemUse), 0x02);
	db.Bitset(adr + 0, Convert.ToInt32(db.NormalMemory[cnt].Skip), 0x0C);
	db.Bitset(adr + 0, Convert.ToInt32(db.NormalMemory[cnt].RadioRecvFreq), 0x40);
	db.Bitset(adr + 0, Convert.ToInt32(db.NormalMemory[cnt].BbandRecvNone), 0x80);
	adr++;
	}

    for (int cnt = 0; cnt < db.SkipMemory.Count; cnt++)
	{
        db.Bitset(adr + 0, Convert.ToInt32(db.SkipMemory[cnt].MemDel), 0x01);
        db.Bitset(adr + 0, Convert.ToInt32(!db.SkipMemory[cnt].MemUse), 0x02);
        db.Bitset(adr + 0, Convert.ToInt32(db.SkipMemory[cnt].Skip), 0x0C);
        db.Bitset(adr + 0, Convert.ToInt32(db.SkipMemory[cnt].RadioRecvFreq), 0x40);
        db.Bitset(adr + 0, Convert.ToInt32(db.SkipMemory[cnt].BbandRecvNone), 0x80);
	adr++;
	}

    adr++;

    for (int cnt = 0; cnt < db.PmsMemory.Count; cnt++)
	{
        db.Bitset(adr + 0, Convert.ToInt32(db.PmsMemory[cnt].MemDel), 0x01);
        db.Bitset(adr + 0, Convert.ToInt32(!db.PmsMemory[cnt].MemUse), 0x02);
        db.Bitset(adr + 0, Convert.ToInt32(db.PmsMemory[cnt].Skip), 0x0C);
        db.Bitset(adr + 0, Convert.ToInt32(db.PmsMemory[cnt].RadioRecvFreq), 0x40);
        db.Bitset(adr + 0, Convert.ToInt32(db.PmsMemory[cnt].BbandRecvNone), 0x80);
	adr++;
	}

    for (int cnt = 0; cnt < db.PmgMemory.Count; cnt++)
	{
        // From Pmg onward only Skip is passed, with mask 0x0C. This matches Decode, which takes
        // nothing else from these bytes.
        db.Bitset(adr + 0, Convert.ToInt32(db.PmgMemory[cnt].Skip), 0x0C);
	adr++;
	}
    adr += 3;
    for (int cnt = 0; cnt < db.WxMemory.Count; cnt++)
	{
        db.Bitset(adr + 0, Convert.ToInt32(db.WxMemory[cnt].Skip), 0x0C);
	adr++;
	}
    for (int cnt = 0; cnt < db.JrMemory.Count; cnt++)
	{
        db.Bitset(adr + 0, Convert.ToInt32(db.JrMemory[cnt].Skip), 0x0C);
	adr++;
	}
    adr += (20 - db.JrMemory.Count);
    for (int cnt = 0; cnt < db.VhfMemory.Count; cnt++)
	{
        db.Bitset(adr + 0, Convert.ToInt32(db.VhfMemory[cnt].Skip), 0x0C);
	adr++;
	}
    adr += (60 - db.VhfMemory.Count);
    for (int cnt = 0; cnt < db.SlprMemory.Count; cnt++)
	{
        db.Bitset(adr + 0, Convert.ToInt32(db.SlprMemory[cnt].Skip), 0x0C);
	adr++;
	}
    for (int cnt = 0; cnt < db.MicCMemory.Count; cnt++)
	{
        db.Bitset(adr + 0, Convert.ToInt32(db.MicCMemory[cnt].Skip), 0x0C);
	adr++;
	}
    adr += (20 - db.MicCMemory.Count);
    for (int cnt = 0; cnt < db.RescueMemory.Count; cnt++)
	{
        db.Bitset(adr + 0, Convert.ToInt32(db.RescueMemory[cnt].Skip), 0x0C);
	adr++;
	}
    for (int cnt = 0; cnt < db.FireFMemory.Count; cnt++)
	{
        db.Bitset(adr + 0, Convert.ToInt32(db.FireFMemory[cnt].Skip), 0x0C);
	adr++;
	}
    adr += (86 - db.FireFMemory.Count);



}
}



partial class Aprs : Converter
	{
		readonly int ADDR;
		Database db;

		public Aprs()
		{
		}

		/// <summary>
		/// Stores the shared Database and the byte offset in db.dat that this converter works from.
		/// The parameterless constructor leaves db null and ADDR zero.
		/// </summary>
		public Aprs(Database db, int address)
		{
			this.db = db;
			this.ADDR = address;
		}





	}



}

}

/*
 * Converts between one fixed-size byte image of a radio's settings and the editable BindingLists
 * and scalar properties on Database. Decode walks the image region by region and fills the lists.
 * Encode walks the same regions in the same order and writes the list contents back. Each region
 * is handled by a small converter built from this Database and the region's start address. All
 * converters read and write the shared dat array directly and call the Database helpers for bit
 * fields, BCD frequencies, band numbers and checksums. Encode sets only the bytes it knows, so any
 * byte it skips keeps whatever the image held beforehand.
 */
using System;
using System.ComponentModel;

namespace ADMS14
{
    public partial class Database
    {
        //
        // チャンネル数
        //

        internal const int NORMALMEMCHNUM = 900;
        internal const int SKIPMEMCHNUM = 99;
        /// <summary>
        /// PMSメモリーの数。バンクごとのメモリー登録数も同じ
        /// </summary>
        internal const int PMSMEMCHNUM = 100;
        /// <summary>
        /// Each count from NORMALMEMCHNUM to FIREFMEMCHNUM sizes both a 32-byte slot region in the
        /// image and the matching list, so changing one count moves every later region address.
        /// </summary>
        internal const int PMGMEMCHNUM = 5;
        internal const int HOMEMEMCHNUM = 11;
        internal const int VFOMEMCHNUM = 11;
        internal const int WXMEMCHNUM = 10;
        internal const int JRMEMCHNUM = 20;
        internal const int VHFMEMCHNUM = 60;
        internal const int AMFMMEMCHNUM = 10;
        internal const int SLPRMEMCHNUM = 10;
        internal const int TANPAMEMCHNUM = 10;
        internal const int MICCMEMCHNUM = 20;
        internal const int RESCUEMEMCHNUM = 10;
        internal const int FIREFMEMCHNUM = 86;
        /// <summary>
        /// BANKNUM sizes the bank table, the bank names and the per-channel bank flags.
        /// MemoryBankNum.Decode loops to a literal 24, so that literal and this constant must
        /// change together.
        /// </summary>
        internal const int BANKNUM = 24;
        /// <summary>
        /// RBandSingle packs Mag[0]..Mag[7] into the eight bits of one byte, so this count can't
        /// grow without changing that record.
        /// </summary>
        internal const int MAGNUM = 8;
        internal const int DTMFMEMCHNUM = 10;

        /// <summary>
        /// バンク登録のメモリー種別のシフト量（ファイヤー(F)メモリーの種別と同じ値）
        /// </summary>
        private const int FIREFMEM = 11;

        //
        // イメージのアドレス
        //

        internal const int MEM_CH_DIR_ADDR = 0;
        /// <summary>
        /// チャンネルディレクトリの長さ。バンクごとの2バイトのマーカー48バイトがすぐ後に続く
        /// </summary>
        internal const int MEM_CH_DIR_SIZE = NORMALMEMCHNUM + SKIPMEMCHNUM + 1 + PMSMEMCHNUM + PMGMEMCHNUM + 3
            + WXMEMCHNUM + 20 + 60 + SLPRMEMCHNUM + 20 + RESCUEMEMCHNUM + 86;
        // 1536～2303はMemoryBankNumが書く固定バイトの領域
        internal const int MEM_SIZE = 32;
        /// <summary>
        /// Slot regions start here and each one follows the previous one directly. For example,
        /// SKIPMEM_ADDR = 2304 + 900 × 32 = 31104, and PMSMEM_ADDR = 31104 + 99 × 32 = 34272.
        /// </summary>
        internal const int NORMALMEM_ADDR = 2304;
        internal const int SKIPMEM_ADDR = NORMALMEM_ADDR + NORMALMEMCHNUM * MEM_SIZE;
        internal const int PMSMEM_ADDR = SKIPMEM_ADDR + SKIPMEMCHNUM * MEM_SIZE;
        internal const int PMGMEM_ADDR = PMSMEM_ADDR + PMSMEMCHNUM * MEM_SIZE;
        internal const int HOMEMEM_ADDR = PMGMEM_ADDR + PMGMEMCHNUM * MEM_SIZE;
        internal const int VFOAMEM_ADDR = HOMEMEM_ADDR + HOMEMEMCHNUM * MEM_SIZE;
        internal const int VFOBMEM_ADDR = VFOAMEM_ADDR + VFOMEMCHNUM * MEM_SIZE;
        internal const int WXMEM_ADDR = VFOBMEM_ADDR + VFOMEMCHNUM * MEM_SIZE;
        internal const int JRMEM_ADDR = WXMEM_ADDR + WXMEMCHNUM * MEM_SIZE;
        internal const int VHFMEM_ADDR = JRMEM_ADDR + JRMEMCHNUM * MEM_SIZE;
        internal const int AMFMMEM_ADDR = VHFMEM_ADDR + VHFMEMCHNUM * MEM_SIZE;
        internal const int SLPRMEM_ADDR = AMFMMEM_ADDR + AMFMMEMCHNUM * MEM_SIZE;
        internal const int TANPAMEM_ADDR = SLPRMEM_ADDR + SLPRMEMCHNUM * MEM_SIZE;
        internal const int MICCMEM_ADDR = TANPAMEM_ADDR + TANPAMEMCHNUM * MEM_SIZE;
        internal const int RESCUEMEM_ADDR = MICCMEM_ADDR + MICCMEMCHNUM * MEM_SIZE;
        internal const int FIREFMEM_ADDR = RESCUEMEM_ADDR + RESCUEMEMCHNUM * MEM_SIZE;
        /// <summary>
        /// The slot regions end here, at 46240. The bank table at this address holds a 2-byte entry
        /// for each of the 100 slots of each of the 24 banks, 4800 bytes in all.
        /// </summary>
        internal const int BANK_ADDR = FIREFMEM_ADDR + FIREFMEMCHNUM * MEM_SIZE;
        internal const int BANKNAME_ADDR = BANK_ADDR + BANKNUM * PMSMEMCHNUM * 2;
        /// <summary>
        /// Holds 24 bank names of 18 bytes each: a 2-byte width, then 16 name bytes. This is the
        /// layout BankName reads.
        /// </summary>
        internal const int WXNAME_ADDR = BANKNAME_ADDR + BANKNUM * 18;
        /// <summary>
        /// Holds ten weather-channel names in the same 18-byte layout, read by WxAN.
        /// </summary>
        internal const int DTMF_ADDR = WXNAME_ADDR + WXMEMCHNUM * 18;
        /// <summary>
        /// Three 128-byte band records follow the ten 16-byte DTMF entries, and each record ends
        /// with a checksum byte.
        /// </summary>
        internal const int BANDA_ADDR = DTMF_ADDR + DTMFMEMCHNUM * 16;
        internal const int BANDB_ADDR = BANDA_ADDR + 128;
        internal const int RBAND_ADDR = BANDB_ADDR + 128;
        /// <summary>
        /// Works out to 52196 bytes. dat is allocated at this size, so every converter's offsets
        /// must stay below it.
        /// </summary>
        internal const int IMAGE_SIZE = RBAND_ADDR + 128;

        // ステップ（kHz）
        private static readonly decimal[] StepTable = { 5m, 6.25m, 9m, 10m, 12.5m, 15m, 20m, 25m, 50m, 100m };

        // バンドの下限周波数（MHz）。バンド番号は表の位置
        private static readonly decimal[] MagTable = { 0m, 1.8m, 30m, 76m, 108m, 137m, 174m, 222m, 420m, 470m, 800m };

        /// <summary>
        /// The image itself. Every converter reads and writes this array through its Database
        /// reference.
        /// </summary>
        private byte[] dat = new byte[IMAGE_SIZE];

        /// <summary>
        /// Returns the same array, not a copy, so writes through it change the image that Decode
        /// reads and Encode updates.
        /// </summary>
        public byte[] Buffer { get { return dat; } }

        /// <summary>
        /// Each list is pre-filled with default entries so converters can index slots by position.
        /// Decode and Encode rely on these counts, and the band records also use fixed indexes 3, 6
        /// and 9. A list assigned through a setter therefore needs at least as many entries.
        /// </summary>
        public BindingList<BandMemory> NormalMemory { get; set; } = NewList<BandMemory>(NORMALMEMCHNUM);
        public BindingList<BandMemory> SkipMemory { get; set; } = NewList<BandMemory>(SKIPMEMCHNUM);
        public BindingList<BandMemory> PmsMemory { get; set; } = NewList<BandMemory>(PMSMEMCHNUM);
        public BindingList<BandMemory> PmgMemory { get; set; } = NewList<BandMemory>(PMGMEMCHNUM);
        public BindingList<BandMemory> HomeMemory { get; set; } = NewList<BandMemory>(HOMEMEMCHNUM);
        public BindingList<BandMemory> VfoAMemory { get; set; } = NewList<BandMemory>(VFOMEMCHNUM);
        public BindingList<BandMemory> VfoBMemory { get; set; } = NewList<BandMemory>(VFOMEMCHNUM);
        public BindingList<BandMemory> WxMemory { get; set; } = NewList<BandMemory>(WXMEMCHNUM);
        public BindingList<BandMemory> JrMemory { get; set; } = NewList<BandMemory>(JRMEMCHNUM);
        public BindingList<BandMemory> VhfMemory { get; set; } = NewList<BandMemory>(VHFMEMCHNUM);
        public BindingList<BandMemory> AmFmMemory { get; set; } = NewList<BandMemory>(AMFMMEMCHNUM);
        public BindingList<BandMemory> SlprMemory { get; set; } = NewList<BandMemory>(SLPRMEMCHNUM);
        public BindingList<BandMemory> TanpaMemory { get; set; } = NewList<BandMemory>(TANPAMEMCHNUM);
        public BindingList<BandMemory> MicCMemory { get; set; } = NewList<BandMemory>(MICCMEMCHNUM);
        public BindingList<BandMemory> RescueMemory { get; set; } = NewList<BandMemory>(RESCUEMEMCHNUM);
        public BindingList<BandMemory> FireFMemory { get; set; } = NewList<BandMemory>(FIREFMEMCHNUM);

        /// <summary>
        /// In this file, Mag entries carry only the Class flag, packed as the bits of byte 86 of
        /// the R band record.
        /// </summary>
        public BindingList<Mag> Mag { get; set; } = NewList<Mag>(MAGNUM);
        public BindingList<MemoryBank> MemoryBank { get; set; } = NewList<MemoryBank>(BANKNUM);
        public BindingList<DtmfMemory> DtmfMemory { get; set; } = NewList<DtmfMemory>(DTMFMEMCHNUM);

        /// <summary>
        /// The four scan widths are stored in the band records with 3 added, so a stored byte of 5
        /// reads back as 2.
        /// </summary>
        public Int32 ScanWidth_AbandVfo { get; set; }
        public Int32 ScanWidth_AbandMemory { get; set; }
        public Int32 ScanWidth_BbandVfo { get; set; }
        public Int32 ScanWidth_BbandMemory { get; set; }
        /// <summary>
        /// VolLevel is read only from the R band record, but Encode writes it into byte 108 of all
        /// three band records.
        /// </summary>
        public Int32 VolLevel { get; set; }
        /// <summary>
        /// Comes from byte 87 of the R band record, copied whole.
        /// </summary>
        public Int32 PmgOn { get; set; }

        /// <summary>
        /// Builds a list of count fresh entries using the parameterless constructor; a count of 0
        /// gives an empty list.
        /// </summary>
        private static BindingList<T> NewList<T>(int count) where T : new()
        {
            BindingList<T> list = new BindingList<T>();
            for (int i = 0; i < count; i++)
                list.Add(new T());
            return list;
        }

        /// <summary>
        /// イメージを読み込んでリストにする
        /// </summary>
        public void Decode()
        {
            // The channel directory is handled first. The slot pass after it reads only slots
            // whose MemDel flag is set, so those flags must be in place before that pass runs.
            new MemoryChDir(this, MEM_CH_DIR_ADDR).Decode();
            foreach (Memory memory in Memories())
                memory.Decode();
            // Runs after the slot pass; it clears and then sets Bank flags on the entries just
            // decoded.
            new MemoryBankNum(this, BANK_ADDR).Decode();
            new BankName(this, BANKNAME_ADDR).Decode();
            new WxAN(this, WXNAME_ADDR).Decode();
            new Dtmf(this, DTMF_ADDR).Decode();
            new BandSingle(this, BANDA_ADDR, VfoAMemory).Decode();
            new BandSingle(this, BANDB_ADDR, VfoBMemory).Decode();
            // The R band record runs last and is the only source for the Mag classes, PmgOn and
            // VolLevel. The A and B records read only their scan widths.
            new RBandSingle(this, RBAND_ADDR, HomeMemory).Decode();
        }

        /// <summary>
        /// リストをイメージに書き込む。バンドのレコードはチェックサムを持つので最後
        /// </summary>
        public void Encode()
        {
            // Handles regions in the same order as Decode.
            new MemoryChDir(this, MEM_CH_DIR_ADDR).Encode();
            foreach (Memory memory in Memories())
                memory.Encode();
            new MemoryBankNum(this, BANK_ADDR).Encode();
            new BankName(this, BANKNAME_ADDR).Encode();
            new WxAN(this, WXNAME_ADDR).Encode();
            new Dtmf(this, DTMF_ADDR).Encode();
            // The band records take their settings from VFO A entry 6, VFO B entry 9 and Home
            // entry 3 in the lists, not from the slot regions just written. Each record sums its
            // own 127 bytes into its checksum.
            new BandSingle(this, BANDA_ADDR, VfoAMemory).Encode();
            new BandSingle(this, BANDB_ADDR, VfoBMemory).Encode();
            new RBandSingle(this, RBAND_ADDR, HomeMemory).Encode();
        }

        /// <summary>
        /// Builds 16 new converters on each call, one per slot region from NORMALMEM_ADDR to
        /// FIREFMEM_ADDR. Each pairs an address with the list of the matching size, and holds no
        /// state beyond these references.
        /// </summary>
        private Memory[] Memories()
        {
            return new Memory[] {
                new Memory(this, NORMALMEM_ADDR, NormalMemory),
                new Memory(this, SKIPMEM_ADDR, SkipMemory),
                new Memory(this, PMSMEM_ADDR, PmsMemory),
                new Memory(this, PMGMEM_ADDR, PmgMemory),
                new Memory(this, HOMEMEM_ADDR, HomeMemory),
                new Memory(this, VFOAMEM_ADDR, VfoAMemory),
                new Memory(this, VFOBMEM_ADDR, VfoBMemory),
                new Memory(this, WXMEM_ADDR, WxMemory),
                new Memory(this, JRMEM_ADDR, JrMemory),
                new Memory(this, VHFMEM_ADDR, VhfMemory),
                new Memory(this, AMFMMEM_ADDR, AmFmMemory),
                new Memory(this, SLPRMEM_ADDR, SlprMemory),
                new Memory(this, TANPAMEM_ADDR, TanpaMemory),
                new Memory(this, MICCMEM_ADDR, MicCMemory),
                new Memory(this, RESCUEMEM_ADDR, RescueMemory),
                new Memory(this, FIREFMEM_ADDR, FireFMemory),
            };
        }

        /// <summary>
        /// maskのビットにvalueを書く（maskの最下位ビットに合わせてシフト、他のビットはそのまま）
        /// </summary>
        private void Bitset(int address, int value, int mask)
        {
            // Finds the lowest set bit of mask. A mask of 0 stops the search at 8, and the write
            // below then leaves the byte unchanged.
            int shift = 0;
            while (shift < 8 && ((mask >> shift) & 1) == 0)
                shift++;
            // Clears the masked bits, shifts value into place and drops any value bits outside the
            // mask. Example: mask 0x30 with value 2 gives shift 4, so bits 4–5 become 0x20. Value
            // 7 with mask 0x70 sets all three of its bits.
            dat[address] = (byte)((dat[address] & ~mask) | ((value << shift) & mask));
        }

        /// <summary>
        /// 周波数(MHz)を3バイトBCD（kHz単位、1kHz未満は切り捨て）にする
        /// </summary>
        private byte[] conv_DecimalTo3byteBcd(decimal frq)
        {
            // Example: 145.12567 MHz becomes 145125.67 kHz, truncated to 145125, giving bytes 0x14
            // 0x51 0x25. The 0.67 kHz is lost; add_StepFreq tries to restore it on decode. At 1000
            // MHz and above the top digits are lost, because ToBcd keeps only the low six.
            return ToBcd(decimal.Truncate(frq * 1000m), 3);
        }

        private decimal conv_3byteBcdToDecimal(byte[] bcd)
        {
            // Inverse of the 3-byte encoder: 0x14 0x51 0x25 gives 145125 kHz, which is 145.125
            // MHz.
            return FromBcd(bcd) / 1000m;
        }

        /// <summary>
        /// 周波数(MHz)を4バイトBCD（10Hz単位）にする
        /// </summary>
        private byte[] conv_DecimalTo4byteBcd(decimal frq)
        {
            // Example: 145.00625 MHz becomes 14500625, giving bytes 0x14 0x50 0x06 0x25. This
            // keeps 10 Hz resolution.
            return ToBcd(decimal.Truncate(frq * 100000m), 4);
        }

        /// <summary>
        /// Packs the low 2 × length decimal digits of value, two per byte, with the higher digit in
        /// the high nibble. It fills from the last byte backwards, so the result is big-endian; any
        /// digits above that are dropped.
        /// </summary>
        private static byte[] ToBcd(decimal value, int length)
        {
            long v = (long)value;
            byte[] bcd = new byte[length];
            for (int i = length - 1; i >= 0; i--)
            {
                // For v = 145125 and length 3, the first pass writes 0x25 to byte 2 and leaves
                // 1451. The next passes write 0x51, then 0x14.
                bcd[i] = (byte)(((v / 10 % 10) << 4) | (v % 10));
                v /= 100;
            }
            return bcd;
        }

        /// <summary>
        /// Reads big-endian packed BCD, two digits per byte. A nibble above 9 is taken at its face
        /// value as a digit.
        /// </summary>
        private static decimal FromBcd(byte[] bcd)
        {
            long v = 0;
            foreach (byte b in bcd)
                v = v * 100 + (b >> 4) * 10 + (b & 0x0F);
            return v;
        }

        /// <summary>
        /// 3バイトBCDで落ちた1kHz未満をステップから戻す（1kHz未満にステップの周波数があるとき）
        /// </summary>
        private decimal add_StepFreq(decimal frq, int step)
        {
            // A step index outside StepTable returns frq unchanged.
            if (step < 0 || step >= StepTable.Length)
                return frq;
            decimal khz = frq * 1000m;
            // Rounds the kHz value up to the next multiple of the step.
            decimal onStep = decimal.Ceiling(khz / StepTable[step]) * StepTable[step];
            // Takes that multiple only if it lies less than 1 kHz above the stored value. Example:
            // 145.006 with step index 1 (6.25 kHz) gives 145006 / 6.25 = 23200.96, rounded up to
            // 23201. Then 23201 × 6.25 = 145006.25, which is below 145007, so 145.00625 is
            // returned. A value already on the step comes back unchanged.
            return onStep < khz + 1m ? onStep / 1000m : frq;
        }

        private byte calc_CheckSum(byte[] data, int start, int count)
        {
            // Sums count bytes from start as an int and keeps the low 8 bits. The band records
            // pass a count of 127, so the sum covers bytes 0–126 and excludes the checksum byte
            // itself.
            int sum = 0;
            for (int i = start; i < start + count; i++)
                sum += data[i];
            return (byte)(sum & 0xFF);
        }

        /// <summary>
        /// 周波数(MHz)のバンド番号
        /// </summary>
        private int GetMagType(decimal frq)
        {
            // Keeps the last index whose lower bound is at or below frq. Since MagTable ascends,
            // that is the band containing frq. Examples: 145 MHz gives index 5, 430 MHz gives 8,
            // and 900 MHz gives 10. Anything below 1.8 MHz, including negatives, gives 0. The
            // result is at most 10, so it fits the 4-bit field it is written to.
            int type = 0;
            for (int i = 0; i < MagTable.Length; i++)
            {
                if (MagTable[i] <= frq)
                    type = i;
            }
            return type;
        }

        private partial class BandSingle : Converter
        {
            /// <summary>
            /// The record's start address. Every offset in Decode and Encode is relative to it; the
            /// record spans 128 bytes, with the checksum at offset 127.
            /// </summary>
            private readonly int ADDR;
            private Database db;
            /// <summary>
            /// The VFO list passed in. It is compared by reference to db.VfoAMemory to tell the A
            /// record from the B record.
            /// </summary>
            private BindingList<BandMemory> vfomemory;

            public BandSingle()
            {
            }

            public BandSingle(Database db, int address, BindingList<BandMemory> vfoList)
            {
                this.db = db;
                ADDR = address;
                vfomemory = vfoList;
            }

            /// <summary>
            /// バンドのオートスキャン範囲を読み込む（+3で書いてある）
            /// </summary>
            public void Decode()
            {
                int b = ADDR;

                // BindingList doesn't override Equals, so this is a reference check. Only the
                // exact VfoAMemory instance selects the A fields; any other list, including a
                // copy, is treated as B.
                if (db.VfoAMemory.Equals(vfomemory))
                {
                    // A stored byte below 3 gives a negative width.
                    db.ScanWidth_AbandVfo = db.dat[b + 80] - 0x3;
                    db.ScanWidth_AbandMemory = db.dat[b + 81] - 0x3;
                }
                else
                {
                    db.ScanWidth_BbandVfo = db.dat[b + 80] - 0x3;
                    db.ScanWidth_BbandMemory = db.dat[b + 81] - 0x3;
                }
            }

            public void Encode()
            {
                int b = ADDR;

                //PG通信モード　ビット列　初期値
                db.dat[b + 2] = 0x01;

                /// セレクト情報 vfo A
                if (db.VfoAMemory.Equals(vfomemory))
                {
                    // The select values 6 and 9 equal the entry indexes taken from the list below.
                    db.dat[b + 3] = 0x06; // CURRENT_SELECT
                    db.dat[b + 4] = 0x06; // LATEST_SELECT
                }
                else
                {
                    db.dat[b + 3] = 0x09; // CURRENT_SELECT
                    db.dat[b + 4] = 0x09; // LATEST_SELECT
                }

                //規定値
                db.dat[b + 5] = 1;
                db.dat[b + 6] = 0;
                db.dat[b + 7] = 3;
                db.dat[b + 8] = 0;
                db.dat[b + 9] = 0;

                db.dat[b + 14] = 0;
                db.dat[b + 15] = 0;
                db.dat[b + 16] = 0;

                BandMemory mem;
                // Picks entry 6 of the A list or entry 9 of the B list as the source of this
                // record's settings, so the list must hold at least that many entries.
                if (db.VfoAMemory.Equals(vfomemory))
                    mem = vfomemory[6];
                else
                    mem = vfomemory[9];

                // The band number is derived from the RX frequency, not stored in BandMemory.
                int MagType = db.GetMagType(mem.RxFrq);

                // Convert.ToByte turns a bool into 0 or 1, and throws OverflowException for an int
                // outside 0–255.
                db.Bitset(b + 18, Convert.ToByte(MagType), 0x0f);               // バンド
                db.Bitset(b + 18, Convert.ToByte(mem.ClockShift), 0x10);        // クロックシフト
                db.Bitset(b + 18, Convert.ToByte(mem.HarfDev), 0x20);           // ハーフデビエーション
                db.dat[b + 19] = (byte)mem.TxOut;                               // RXDのアウトバンド送信許可
                db.dat[b + 20] = (byte)mem.Step;                                // ステップ
                db.dat[b + 21] = (byte)mem.ShiftDir;                            // シフト方向
                db.dat[b + 22] = (byte)mem.SqlType;                             // スケルチ方式
                db.dat[b + 23] = (byte)mem.ToneFrq;                             // Tone周波数
                db.dat[b + 24] = (byte)mem.DcsCode;                             // DTCS周波数
                db.dat[b + 25] = (byte)mem.Mode;                                // 運用モード

                // Writes the RX frequency as 10 Hz BCD, so this record keeps the sub-kHz digits
                // that the 32-byte slots drop.
                byte[] buff = db.conv_DecimalTo4byteBcd(mem.RxFrq);
                db.dat[b + 26] = buff[0];                                       // RX 周波数
                db.dat[b + 27] = buff[1];
                db.dat[b + 28] = buff[2];
                db.dat[b + 29] = buff[3];

                // Shift directions 0–2 store the offset and direction 3 stores the absolute TX
                // frequency, the same choice the slot encoder makes.
                switch (mem.ShiftDir)
                {   // 送信周波数
                    case 0:
                        buff = db.conv_DecimalTo4byteBcd(mem.ShiftFrq);
                        break;
                    case 1:
                        buff = db.conv_DecimalTo4byteBcd(mem.ShiftFrq);
                        break;
                    case 2:
                        buff = db.conv_DecimalTo4byteBcd(mem.ShiftFrq);
                        break;
                    case 3:
                        buff = db.conv_DecimalTo4byteBcd(mem.TxFrq);
                        break;
                    default:
                        // Any other direction throws after bytes 2–29 are already written, before
                        // the checksum is updated. This leaves the record half written.
                        throw new FormatException();
                }

                db.dat[b + 30] = buff[0];
                db.dat[b + 31] = buff[1];
                db.dat[b + 32] = buff[2];
                db.dat[b + 33] = buff[3];

                // The name goes through a fresh 16-byte buffer. buf16Len starts as the entry's
                // MemNameWidth and is passed by reference; whatever value it holds after the call
                // is what gets stored.
                buff = new byte[16];
                int buf16Len = mem.MemNameWidth; // バッファー作成に必要なコードの幅入りバイト数は別に
                mojiConvert.cnvDisplayToMemory(ref buff, ref buf16Len, 16, mem.MemName);

                // The width is stored big-endian at offsets 34–35, and the name bytes start at 36.
                db.dat[b + 34] = (byte)((buf16Len & 0xFF00) >> 8);         // 文字の長さが入る。
                db.dat[b + 35] = (byte)(buf16Len & 0xFF);                  // 文字の長さ2バイト目
                for (int i = 0; i < buff.Length; i++)
                {
                    db.dat[b + 36 + i] = buff[i];                           // チャンネル名のコード
                }

                db.dat[b + 52] = (byte)mem.PrTone;                         //PRトーンコード
                db.dat[b + 53] = (byte)mem.DcsDim;                         //DTCS逆転
                // Maps DigAnalog 0, 1 and 2 to the same field value, and 3 to 7, in bits 4–6 of
                // byte 54. Any other value leaves those bits as they were.
                switch (mem.DigAnalog)
                {                                                       // デジアナの動作指定
                    case 0:
                        db.Bitset(b + 54, 0, 0x70);
                        break;
                    case 1:
                        db.Bitset(b + 54, 1, 0x70);
                        break;
                    case 2:
                        db.Bitset(b + 54, 2, 0x70);
                        break;
                    case 3:
                        db.Bitset(b + 54, 7, 0x70);
                        break;
                }
                db.dat[b + 55] = (byte)mem.Smeter;                         //Sメーター(Receiver&Transceiver)
                db.dat[b + 56] = (byte)mem.Bell;                           //ベルタイプ(Paket)
                // Only bits 3, 4, 5 and 7 of byte 57 are written; the rest keep their image value.
                db.Bitset(b + 57, Convert.ToByte(mem.AutoMode), 0x08);      //オートモード
                db.Bitset(b + 57, Convert.ToByte(mem.AutoStep), 0x10);      //オートステップ
                db.Bitset(b + 57, Convert.ToByte(mem.Att), 0x20);           //アッテネーター
                db.Bitset(b + 57, Convert.ToByte(mem.RadioRecv), 0x80);     //レシーブ
                // Writes the same RX BCD a second time, at offsets 66–69.
                buff = db.conv_DecimalTo4byteBcd(mem.RxFrq);
                db.dat[b + 66] = buff[0];                                   // RX 周波数 0.1MHｚ
                db.dat[b + 67] = buff[1];                                   // RX 周波数 0.1MHｚ
                db.dat[b + 68] = buff[2];                                   // RX 周波数 0.1MHｚ
                db.dat[b + 69] = buff[3];                                   // RX 周波数 0.1MHｚ

                // オートスキャン範囲
                if (db.VfoAMemory.Equals(vfomemory))
                {
                    // Inverse of Decode's minus 3: a width of 2 is stored as 5. A width below -3
                    // or above 252 wraps through the byte cast.
                    db.dat[b + 80] = (byte)(db.ScanWidth_AbandVfo + 0x3);        // オートスキャン範囲
                    db.dat[b + 81] = (byte)(db.ScanWidth_AbandMemory + 0x3);     // オートスキャン範囲
                }
                else
                {
                    db.dat[b + 80] = (byte)(db.ScanWidth_BbandVfo + 0x3);        // オートスキャン範囲
                    db.dat[b + 81] = (byte)(db.ScanWidth_BbandMemory + 0x3);     // オートスキャン範囲
                }

                db.dat[b + 86] = 0;     // 文字表示
                db.dat[b + 87] = 0;     // フラグ
                // All three band records get the same volume byte.
                db.dat[b + 108] = (byte)db.VolLevel;        // ボリューム

                // This must stay the last write. It sums bytes 0–126 of the record, including
                // every byte this method did not touch, such as offsets 0–1, 10–13 and 88–107.
                // Those bytes carry over from the image as it stood before Encode.
                db.dat[b + 127] = db.calc_CheckSum(db.dat, b, 127);    // チェックサム
            }
        }

        /// <summary>
        /// Handles the R band record. It has the same layout as the A/B records and is filled from
        /// Home entry 3, but it also holds the eight Mag class bits, PmgOn and the volume.
        /// </summary>
        private class RBandSingle : Converter
        {
            private readonly int ADDR;
            private Database db;
            private BindingList<BandMemory> vfomemory;

            public RBandSingle()
            {
            }

            public RBandSingle(Database db, int address, BindingList<BandMemory> vfoList)
            {
                this.db = db;
                ADDR = address;
                vfomemory = vfoList;
            }

            /// <summary>
            /// Rxoldバンドのデータを読み込む
            /// </summary>
            public void Decode()
            {
                int b = ADDR;

                // Bit n of byte 86 gives Mag[n].Class. For example, 0x05 sets classes 0 and 2 and
                // clears the rest.
                db.Mag[0].Class = Convert.ToBoolean(db.dat[b + 86] & 0x01);
                db.Mag[1].Class = Convert.ToBoolean(db.dat[b + 86] & 0x02);
                db.Mag[2].Class = Convert.ToBoolean(db.dat[b + 86] & 0x04);
                db.Mag[3].Class = Convert.ToBoolean(db.dat[b + 86] & 0x08);
                db.Mag[4].Class = Convert.ToBoolean(db.dat[b + 86] & 0x10);
                db.Mag[5].Class = Convert.ToBoolean(db.dat[b + 86] & 0x20);
                db.Mag[6].Class = Convert.ToBoolean(db.dat[b + 86] & 0x40);
                db.Mag[7].Class = Convert.ToBoolean(db.dat[b + 86] & 0x80);

                // Decode reads only these three fields from this record. The Home channel settings
                // come from the Home slot region instead.
                db.PmgOn = db.dat[b + 87];

                db.VolLevel = db.dat[b + 108];
            }

            public void Encode()
            {
                int b = ADDR;

                //規定値
                db.dat[b + 2] = 1;                              //PG通信モード　ビット列　初期値
                //セレクト情報
                db.dat[b + 3] = 3;
                db.dat[b + 4] = 3;
                //規定値
                db.dat[b + 5] = 1;
                db.dat[b + 6] = 0;
                // The fixed values differ from the A/B records: select bytes are 3 here instead of
                // 6 or 9, and byte 7 is 195 instead of 3.
                db.dat[b + 7] = 195;
                db.dat[b + 8] = 0;
                db.dat[b + 9] = 0;

                db.dat[b + 14] = 0;
                db.dat[b + 15] = 0;
                db.dat[b + 16] = 0;

                // Home entry 3 supplies this record's settings, so the Home list needs at least
                // four entries.
                BandMemory mem = vfomemory[3];

                int MagType = db.GetMagType(mem.RxFrq);

                db.Bitset(b + 18, Convert.ToByte(MagType), 0x0f);               // バンド
                db.Bitset(b + 18, Convert.ToByte(mem.ClockShift), 0x10);        // クロックシフト
                db.Bitset(b + 18, Convert.ToByte(mem.HarfDev), 0x20);           // ハーフデビエーション
                db.dat[b + 19] = (byte)mem.TxOut;                               // RXDのアウトバンド送信許可
                db.dat[b + 20] = (byte)mem.Step;                                // ステップ
                db.dat[b + 21] = (byte)mem.ShiftDir;                            // シフト方向
                db.dat[b + 22] = (byte)mem.SqlType;                             // スケルチ方式
                db.dat[b + 23] = (byte)mem.ToneFrq;                             // Tone周波数
                db.dat[b + 24] = (byte)mem.DcsCode;                             // DTCS周波数
                db.dat[b + 25] = (byte)mem.Mode;                                // 運用モード

                byte[] buff = db.conv_DecimalTo4byteBcd(mem.RxFrq);
                db.dat[b + 26] = buff[0];                                       // RX 周波数
                db.dat[b + 27] = buff[1];
                db.dat[b + 28] = buff[2];
                db.dat[b + 29] = buff[3];

                // Uses the same transmit-frequency choice as the A/B records. An unknown direction
                // throws with the record partly written and its checksum not yet updated.
                switch (mem.ShiftDir)
                {   // 送信周波数
                    case 0:
                        buff = db.conv_DecimalTo4byteBcd(mem.ShiftFrq);
                        break;
                    case 1:
                        buff = db.conv_DecimalTo4byteBcd(mem.ShiftFrq);
                        break;
                    case 2:
                        buff = db.conv_DecimalTo4byteBcd(mem.ShiftFrq);
                        break;
                    case 3:
                        buff = db.conv_DecimalTo4byteBcd(mem.TxFrq);
                        break;
                    default:
                        throw new FormatException();
                }

                db.dat[b + 30] = buff[0];
                db.dat[b + 31] = buff[1];
                db.dat[b + 32] = buff[2];
                db.dat[b + 33] = buff[3];

                buff = new byte[16];
                int buf16Len = mem.MemNameWidth; // バッファー作成に必要なコードの幅入りバイト数は別に
                mojiConvert.cnvDisplayToMemory(ref buff, ref buf16Len, 16, mem.MemName);

                db.dat[b + 34] = (byte)((buf16Len & 0xFF00) >> 8);         // 文字の長さが入る。
                db.dat[b + 35] = (byte)(buf16Len & 0xFF);                  // 文字の長さ2バイト目
                for (int i = 0; i < buff.Length; i++)
                {
                    db.dat[b + 36 + i] = buff[i];                           // チャンネル名のコード
                }

                db.dat[b + 52] = (byte)mem.PrTone;                         //PRトーンコード
                db.dat[b + 53] = (byte)mem.DcsDim;                         //DTCS逆転
                switch (mem.DigAnalog)
                {                                                       // デジアナの動作指定
                    case 0:
                        db.Bitset(b + 54, 0, 0x70);
                        break;
                    case 1:
                        db.Bitset(b + 54, 1, 0x70);
                        break;
                    case 2:
                        db.Bitset(b + 54, 2, 0x70);
                        break;
                    case 3:
                        db.Bitset(b + 54, 7, 0x70);
                        break;
                }
                db.dat[b + 55] = (byte)mem.Smeter;                         //Sメーター(Receiver&Transceiver)
                db.dat[b + 56] = (byte)mem.Bell;                           //ベルタイプ(Paket)
                db.Bitset(b + 57, Convert.ToByte(mem.AutoMode), 0x08);      //オートモード
                db.Bitset(b + 57, Convert.ToByte(mem.AutoStep), 0x10);      //オートステップ
                db.Bitset(b + 57, Convert.ToByte(mem.Att), 0x20);           //アッテネーター
                db.Bitset(b + 57, Convert.ToByte(mem.RadioRecv), 0x80);     //レシーブ
                buff = db.conv_DecimalTo4byteBcd(mem.RxFrq);
                db.dat[b + 66] = buff[0];                                   // RX 周波数 0.1MHｚ
                db.dat[b + 67] = buff[1];                                   // RX 周波数 0.1MHｚ
                db.dat[b + 68] = buff[2];                                   // RX 周波数 0.1MHｚ
                db.dat[b + 69] = buff[3];                                   // RX 周波数 0.1MHｚ

                // Writes back the eight bits that Decode split into Mag[0]–Mag[7].Class.
                db.Bitset(b + 86, Convert.ToByte(db.Mag[0].Class), 0x01);
                db.Bitset(b + 86, Convert.ToByte(db.Mag[1].Class), 0x02);
                db.Bitset(b + 86, Convert.ToByte(db.Mag[2].Class), 0x04);
                db.Bitset(b + 86, Convert.ToByte(db.Mag[3].Class), 0x08);
                db.Bitset(b + 86, Convert.ToByte(db.Mag[4].Class), 0x10);
                db.Bitset(b + 86, Convert.ToByte(db.Mag[5].Class), 0x20);
                db.Bitset(b + 86, Convert.ToByte(db.Mag[6].Class), 0x40);
                db.Bitset(b + 86, Convert.ToByte(db.Mag[7].Class), 0x80);

                // PmgOn is cast to a byte, so only its low 8 bits are stored.
                db.dat[b + 87] = (byte)db.PmgOn;
                db.dat[b + 108] = (byte)db.VolLevel;        // ボリューム

                // Follows the same checksum rule as the A/B records: computed last, over bytes
                // 0–126.
                db.dat[b + 127] = db.calc_CheckSum(db.dat, b, 127);    // チェックサム
            }
        }

        /// <summary>
        /// Handles the DTMF codes, one for each DtmfMemory entry, each a fixed 16-byte run at ADDR
        /// + 16 × k.
        /// </summary>
        private class Dtmf : Converter
        {
            private readonly int ADDR;
            private Database db;

            public Dtmf()
            {
            }

            public Dtmf(Database db, int address)
            {
                this.db = db;
                ADDR = address;
            }

            /// <summary>
            /// DTMFデータを読み込む
            /// </summary>
            public void Decode()
            {
                int b = ADDR;

                for (int k = 0; k < db.DtmfMemory.Count; k++)
                {
                    char[] Code = new char[16];

                    for (int c = 0; c < Code.Length; c++)
                    {
                        // Bytes equal to 0xFF are skipped and leave '\0' in the char array.
                        if (db.dat[b + c] != 0xFF)
                        {
                            Code[c] = mojiConvert.CnvToDtmfChar(db.dat[b + c]);
                        }
                    }

                    string t = new string(Code);
                    // Removing every '\0' drops the skipped positions wherever they sit, so
                    // characters after a 0xFF byte shift left. An all-0xFF entry becomes an empty
                    // string.
                    db.DtmfMemory[k].Code = t.Replace("\0", "");
                    b += 16;
                }
            }

            /// <summary>
            /// DTMFデータを書き込む
            /// </summary>
            public void Encode()
            {
                int b = ADDR;

                for (int k = 0; k < db.DtmfMemory.Count; k++)
                {
                    // Every element CnvStringToChar returns is converted and written, so the
                    // length of that array sets how many bytes go out.
                    char[] Code = CnvStringToChar(db.DtmfMemory[k].Code, 16);

                    for (int c = 0; c < Code.Length; c++)
                    {
                        db.dat[b + c] = mojiConvert.CnvToDtmfBin(Code[c]);
                    }

                    // Entries stay 16 bytes apart regardless of how many bytes were written.
                    b += 16;
                }
            }
        }

        /// <summary>
        /// Handles the weather channel names. Each WxMemory entry has a 2-byte big-endian width
        /// followed by 16 name bytes, 18 bytes per entry.
        /// </summary>
        private class WxAN : Converter
        {
            private readonly int ADDR;
            private Database db;
            public WxAN()
            { }

            public WxAN(Database db, int address)
            {
                this.db = db;
                ADDR = address;
            }

            /// <summary>
            /// 天気予報チャンネルネームを読み込む
            /// </summary>
            public void Decode()
            {
                int b = ADDR;

                for (int i = 0; i < db.WxMemory.Count; i++)
                {
                    // The width is stored high byte first: bytes 0x00 0x05 give 5.
                    db.WxMemory[i].MemNameWidth = (db.dat[b] << 8) + db.dat[b + 1];

                    byte[] Code = new byte[16];

                    for (int c = 0; c < Code.Length; c++)
                    {
                        Code[c] = db.dat[b + 2 + c];
                    }

                    // The width read above is passed to the name conversion along with the 16 raw
                    // bytes.
                    db.WxMemory[i].MemName = mojiConvert.cnvMemoryToDisplay(Code, db.WxMemory[i].MemNameWidth, 16);

                    b += 18;
                }
            }

            /// <summary>
            /// 天気予報チャンネルネームを書き込む
            /// </summary>
            public void Encode()
            {
                int b = ADDR;

                for (int k = 0; k < db.WxMemory.Count; k++)
                {
                    byte[] Code = new byte[16];

                    int CodeWidth = db.WxMemory[k].MemNameWidth;
                    // CodeWidth starts as the entry's stored width and is passed by reference; its
                    // value after the call is what gets written.
                    mojiConvert.cnvDisplayToMemory(ref Code, ref CodeWidth, 16, db.WxMemory[k].MemName);

                    db.dat[b] = (byte)((CodeWidth & 0xFF00) >> 8);         // 文字の長さが入る。
                    db.dat[b + 1] = (byte)(CodeWidth & 0xFF);              // 文字の長さ2バイト目
                    for (int c = 0; c < Code.Length; c++)
                    {
                        db.dat[b + 2 + c] = Code[c];
                    }

                    b += 18;
                }
            }
        }

        /// <summary>
        /// Handles the names of the 24 banks, in the same 18-byte width-plus-16-bytes layout as the
        /// weather names.
        /// </summary>
        private class BankName : Converter
        {
            private readonly int ADDR;
            private Database db;

            public BankName()
            {
            }

            public BankName(Database db, int address)
            {
                this.db = db;
                ADDR = address;
            }

            /// <summary>
            /// バンクリンクのバンク名を読み込む
            /// </summary>
            public void Decode()
            {
                int b = ADDR;

                for (int i = 0; i < db.MemoryBank.Count; i++)
                {
                    // The width is stored in BankWidth and then handed to the name conversion, so
                    // it must be read before the name.
                    db.MemoryBank[i].BankWidth = (db.dat[b] << 8) + db.dat[b + 1];

                    byte[] Code = new byte[16];

                    for (int c = 0; c < Code.Length; c++)
                    {
                        Code[c] = db.dat[b + 2 + c];
                    }

                    db.MemoryBank[i].BankName = mojiConvert.cnvMemoryToDisplay(Code, db.MemoryBank[i].BankWidth, 16);

                    b += 18;
                }
            }

            /// <summary>
            /// バンクリンクのバンク名を書き込む
            /// </summary>
            public void Encode()
            {
                int b = ADDR;
                for (int i = 0; i < db.MemoryBank.Count; i++)
                {
                    byte[] Code = new byte[16];

                    int CodeWidth = db.MemoryBank[i].BankWidth;
                    mojiConvert.cnvDisplayToMemory(ref Code, ref CodeWidth, 16, db.MemoryBank[i].BankName);

                    db.dat[b] = (byte)((CodeWidth & 0xFF00) >> 8);         // 文字の長さが入る。
                    db.dat[b + 1] = (byte)(CodeWidth & 0xFF);              // 文字の長さ2バイト目
                    for (int c = 0; c < Code.Length; c++)
                    {
                        db.dat[b + 2 + c] = Code[c];
                    }

                    b += 18;
                }
            }
        }

        /// <summary>
        /// Handles one slot region: a run of 32-byte slots, one per entry of the list it was given,
        /// at ADDR + 32 × i.
        /// </summary>
        private class Memory : Converter
        {
            private readonly int ADDR;
            private Database db;
            private BindingList<BandMemory> mem;
            public Memory()
            {
            }

            public Memory(Database database, int address, BindingList<BandMemory> memory)
            {
                db = database;
                ADDR = address;
                mem = memory;
            }

            /// <summary>
            /// メモリーデータを読み込む
            /// </summary>
            public void Decode()
            {
                int b = ADDR;

                for (int i = 0; i < mem.Count; i++)
                {
                    // Only slots whose MemDel flag is true are read; other entries keep their
                    // current values. b still advances, so later slots stay aligned.
                    if (mem[i].MemDel)
                    {
                        // Bits 0–3 of byte 0 hold the band number, which is not read; Encode
                        // recomputes it from RxFrq.
                        mem[i].ClockShift = Convert.ToBoolean((db.dat[b + 0] & 0x10) >> 4);     //クロックシフト

                        mem[i].HarfDev = Convert.ToBoolean((db.dat[b + 0] & 0x20) >> 5);        //ハーフデビエーション

                        mem[i].Step = (db.dat[b + 1] & 0x0F);                                   //ステップ

                        mem[i].ShiftDir = (db.dat[b + 1] & 0x30) >> 4;                          //シフト方向

                        mem[i].Mode = (db.dat[b + 1] & 0xC0) >> 6;                              //運用モード

                        byte[] myBUFF = new byte[3];
                        myBUFF[0] = db.dat[b + 2];
                        myBUFF[1] = db.dat[b + 3];
                        myBUFF[2] = db.dat[b + 4];
                        // Bytes 2–4 hold the RX frequency in whole kHz.
                        decimal FRQ = db.conv_3byteBcdToDecimal(myBUFF);

                        // Puts back the sub-kHz part for steps such as 6.25 or 12.5 kHz, using the
                        // step read above.
                        mem[i].RxFrq = db.add_StepFreq(FRQ, mem[i].Step);

                        mem[i].SqlType = (db.dat[b + 5] & 0x0F);                                //スケルチ方式

                        // DigAnalog is a 2-bit field here, so it reads back as 0–3.
                        int artb = (db.dat[b + 5] & 0x30) >> 4;                                 //デジアナ
                        mem[i].DigAnalog = artb;

                        mem[i].TxOut = (db.dat[b + 5] & 0xC0) >> 6;                             //RXDのアウトバンド送信許可

                        mem[i].MemNameWidth = (db.dat[b + 6] << 8) + db.dat[b + 7];

                        byte[] Code = new byte[16];
                        for (int c = 0; c < Code.Length; c++)
                        {
                            Code[c] = db.dat[b + 8 + c];
                        }

                        mem[i].MemName = mojiConvert.cnvMemoryToDisplay(Code, mem[i].MemNameWidth, 16);

                        myBUFF[0] = db.dat[b + 24];
                        myBUFF[1] = db.dat[b + 25];
                        myBUFF[2] = db.dat[b + 26];
                        // Bytes 24–26 hold the shift offset, or for direction 3 the TX frequency
                        // itself, in whole kHz.
                        FRQ = db.conv_3byteBcdToDecimal(myBUFF);

                        // Example: RX 145.000 with offset 0.600 gives TX 144.400 for direction 1
                        // and 145.600 for direction 2. For direction 3 the stored value becomes TX
                        // without the step correction applied to RX.
                        switch (mem[i].ShiftDir)
                        {
                            case 0:
                                mem[i].TxFrq = mem[i].RxFrq;
                                break;
                            case 1:
                                mem[i].TxFrq = mem[i].RxFrq - FRQ;
                                break;
                            case 2:
                                mem[i].TxFrq = mem[i].RxFrq + FRQ;
                                break;
                            case 3:
                                mem[i].TxFrq = FRQ;
                                break;
                        }

                        // ShiftFrq is set from the same bytes in every direction, so with
                        // direction 3 it holds the TX frequency.
                        mem[i].ShiftFrq = FRQ;
                        mem[i].ToneFrq = db.dat[b + 27];                                       //Tone周波数
                        mem[i].DcsCode = db.dat[b + 28];                                       //DTCS周波数

                        // Byte 29 splits into a 5-bit PR tone code and a 3-bit DCS value. Bits 6–7
                        // of byte 30 are not read here.
                        mem[i].PrTone = (db.dat[b + 29] & 0x1F);                               //PRトーンコード
                        mem[i].DcsDim = (db.dat[b + 29] & 0xE0) >> 5;                          //DTCS逆転

                        mem[i].Smeter = (db.dat[b + 30] & 0x0F);                               //Sメーター(Receiver&Transceiver)
                        mem[i].Vibrator = (db.dat[b + 30] & 0x30) >> 4;                        //バイブレーター ON OFF

                        // Bit 6 of byte 31 is neither read nor written.
                        mem[i].Bell = (db.dat[b + 31] & 0x07);                                 //ベルタイプ(Paket)
                        mem[i].AutoMode = Convert.ToBoolean((db.dat[b + 31] & 0x08) >> 3);      //オートモード
                        mem[i].AutoStep = Convert.ToBoolean((db.dat[b + 31] & 0x10) >> 4);      //オートステップ
                        mem[i].Att = Convert.ToBoolean((db.dat[b + 31] & 0x20) >> 5);           //アッテネーター
                        mem[i].RadioRecv = Convert.ToBoolean((db.dat[b + 31] & 0x80) >> 7);     //レシーブ
                    }
                    // Advances 32 bytes per entry, whether or not the slot was read.
                    b += 32;
                }
            }

            /// <summary>
            /// メモリーデータを書き込む
            /// </summary>
            public void Encode()
            {
                int b = ADDR;
                byte[] myBUFF = new byte[3];

                for (int i = 0; i < mem.Count; i++)
                {
                    // Slots with MemDel false are left byte-for-byte as they were in the image.
                    if (mem[i].MemDel)
                    {
                        // The band number in bits 0–3 comes from RxFrq through GetMagType; for
                        // example, 435 MHz gives 8.
                        int MagType = db.GetMagType(mem[i].RxFrq);
                        db.Bitset(b + 0, Convert.ToByte(MagType), 0x0f);                             // バンド
                        db.Bitset(b + 0, Convert.ToByte(mem[i].ClockShift), 0x10);                   // クロックシフト
                        db.Bitset(b + 0, Convert.ToByte(mem[i].HarfDev), 0x20);                      // ハーフデビエーション

                        db.Bitset(b + 1, Convert.ToByte(mem[i].Step), 0x0f);                         // ステップ
                        db.Bitset(b + 1, Convert.ToByte(mem[i].ShiftDir), 0x30);                     // シフト方向
                        db.Bitset(b + 1, Convert.ToByte(mem[i].Mode), 0xc0);                         // 運用モード

                        // RX is written in whole kHz, so 145.00625 is stored as 145.006. Decode's
                        // add_StepFreq restores it when the step allows.
                        myBUFF = db.conv_DecimalTo3byteBcd(mem[i].RxFrq);
                        db.dat[b + 2] = myBUFF[0];
                        db.dat[b + 3] = myBUFF[1];
                        db.dat[b + 4] = myBUFF[2];

                        db.Bitset(b + 5, Convert.ToByte(mem[i].SqlType), 0x0f);                      // スケルチ方式
                        // DigAnalog goes in as an int without conversion. Bitset drops any bits
                        // beyond the 2-bit field, so 5 would store 1.
                        db.Bitset(b + 5, mem[i].DigAnalog, 0x30);                                    // デジアナ
                        db.Bitset(b + 5, Convert.ToByte(mem[i].TxOut), 0xc0);                        // RXDのアウトバンド送信許可

                        byte[] buff = new byte[16];        // このバッファは16バイトと分かり易い方がいいだろう
                        int buf16Len = mem[i].MemNameWidth;     // バッファー作成に必要なコードの幅入りバイト数は別に
                        // Name width and name bytes use the same by-reference width as the band
                        // records, stored at offsets 6–7 and 8–23.
                        mojiConvert.cnvDisplayToMemory(ref buff, ref buf16Len, 16, mem[i].MemName);

                        db.dat[b + 6] = (byte)((buf16Len & 0xFF00) >> 8);   // 文字の長さが入る。
                        db.dat[b + 7] = (byte)(buf16Len & 0xFF);            // 文字の長さ2バイト目
                        for (int c = 0; c < buff.Length; c++)
                        {
                            db.dat[b + 8 + c] = buff[c];     // チャンネル名のコード
                        }

                        // Directions 0–2 store ShiftFrq and direction 3 stores TxFrq, so a simplex
                        // slot still stores its ShiftFrq. Any other direction throws with this
                        // slot half written and later slots untouched.
                        switch (mem[i].ShiftDir)
                        {
                            case 0:
                                myBUFF = db.conv_DecimalTo3byteBcd(mem[i].ShiftFrq);
                                break;
                            case 1:
                                myBUFF = db.conv_DecimalTo3byteBcd(mem[i].ShiftFrq);
                                break;
                            case 2:
                                myBUFF = db.conv_DecimalTo3byteBcd(mem[i].ShiftFrq);
                                break;
                            case 3:
                                myBUFF = db.conv_DecimalTo3byteBcd(mem[i].TxFrq);
                                break;
                            default:
                                throw new FormatException();
                        }

                        db.dat[b + 24] = myBUFF[0];
                        db.dat[b + 25] = myBUFF[1];
                        db.dat[b + 26] = myBUFF[2];

                        db.dat[b + 27] = (byte)mem[i].ToneFrq;               // Tone周波数
                        db.dat[b + 28] = (byte)mem[i].DcsCode;               // DTCS周波数
                        db.Bitset(b + 29, Convert.ToByte(mem[i].PrTone), 0x1f);    //PRトーンコード
                        db.Bitset(b + 29, Convert.ToByte(mem[i].DcsDim), 0xe0);    //DTCS逆転
                        db.Bitset(b + 30, Convert.ToByte(mem[i].Smeter), 0x0f);    //Sメーター(Receiver&Transceiver)
                        // Bits 4–5 of byte 30 take the Vibrator value, which Decode reads back
                        // from the same bits.
                        db.Bitset(b + 30, Convert.ToByte(mem[i].Vibrator), 0x30);  //サイレントモード

                        // Bits 6–7 of byte 30 record whether DigAnalog is 3: value 1 for 3, and 0
                        // for 0–2. Any other value leaves them unchanged. Decode does not read
                        // this field.
                        switch (mem[i].DigAnalog)
                        {                                                       // デジアナの動作指定
                            case 0:
                            case 1:
                            case 2:
                                db.Bitset(b + 30, 0, 0xc0);
                                break;
                            case 3:
                                db.Bitset(b + 30, 1, 0xc0);
                                break;
                        }

                        db.Bitset(b + 31, Convert.ToByte(mem[i].Bell), 0x07);      //ベルタイプ(Paket)
                        db.Bitset(b + 31, Convert.ToByte(mem[i].AutoMode), 0x08);  //オートモード
                        db.Bitset(b + 31, Convert.ToByte(mem[i].AutoStep), 0x10);  //オートステップ
                        db.Bitset(b + 31, Convert.ToByte(mem[i].Att), 0x20);       //アッテネーター
                        db.Bitset(b + 31, Convert.ToByte(mem[i].RadioRecv), 0x80); //レシーブ
                    }
                    b += 32;
                }
            }
        }

        private partial class MemoryBankNum : Converter
        {
            private readonly int ADDR;
            private Database db;

            //
            // メモリーモードの定義
            //

            private enum MemoryMode
            {
                /// <summary>
                /// The upper 5 bits of a bank entry select the list: 0 for normal memories, and
                /// from 3 upward for the special lists in order, so FIREFMEM is 11.
                /// </summary>
                NORMMEM = 0,
                WXMEM = 3,      //天気予報モード
                JRMEM,
                VHFMEM,
                AMFMMEM,
                SLPRMEM,
                TANPAMEM,
                MICCMEM,
                RESCUEMEM,
                FIREFMEM,
            }

            //
            // チャンネルタイプの定義
            //

            private enum ChannelType
            {
                NORMCH = 0x0000,
            }

            /// <summary>
            /// Normal-channel indexes at or above this value are ignored when reading bank entries.
            /// </summary>
            private const int SKIPCH = 900;

            private const int PMSCH = 1000;

            public MemoryBankNum()
            {
            }

            public MemoryBankNum(Database db, int address)
            {
                this.db = db;
                ADDR = address;
            }

            /// <summary>
            /// メモリーバンク番号を読み込む
            /// </summary>
            public void Decode()
            {
                int b = ADDR;
                // Clears bank flags on every list the entries below can set, plus Skip and PMS.
                // The PMG, Home and VFO lists are not touched.
                for (int bank_num = 0; bank_num < 24; bank_num++)       // 全てのバンクのフラグを０に
                {
                    for (int i = 0; i < db.NormalMemory.Count; i++)
                        db.NormalMemory[i].Bank[bank_num] = false;

                    for (int i = 0; i < db.SkipMemory.Count; i++)
                        db.SkipMemory[i].Bank[bank_num] = false;

                    for (int i = 0; i < db.PmsMemory.Count; i++)
                        db.PmsMemory[i].Bank[bank_num] = false;

                    for (int i = 0; i < db.WxMemory.Count; i++)
                        db.WxMemory[i].Bank[bank_num] = false;

                    for (int i = 0; i < db.JrMemory.Count; i++)
                        db.JrMemory[i].Bank[bank_num] = false;

                    for (int i = 0; i < db.VhfMemory.Count; i++)
                        db.VhfMemory[i].Bank[bank_num] = false;

                    for (int i = 0; i < db.AmFmMemory.Count; i++)
                        db.AmFmMemory[i].Bank[bank_num] = false;

                    for (int i = 0; i < db.SlprMemory.Count; i++)
                        db.SlprMemory[i].Bank[bank_num] = false;

                    for (int i = 0; i < db.TanpaMemory.Count; i++)
                        db.TanpaMemory[i].Bank[bank_num] = false;

                    for (int i = 0; i < db.MicCMemory.Count; i++)
                        db.MicCMemory[i].Bank[bank_num] = false;

                    for (int i = 0; i < db.FireFMemory.Count; i++)
                        db.FireFMemory[i].Bank[bank_num] = false;

                    for (int i = 0; i < db.RescueMemory.Count; i++)
                        db.RescueMemory[i].Bank[bank_num] = false;
                }

                for (int bank_num = 0; bank_num < 24; bank_num++)       // 全てのバンクを検査
                {
                    // b is not reset per bank, so the 24 × 100 entries are read as one run of 4800
                    // bytes. Bank k's entries start at ADDR + 200 × k.
                    for (int bank = 0; bank < PMSMEMCHNUM; b += 2, bank++)    // 各バンクのメモリーを検査(1バンク区域分回す)
                    {
                        // Entries are big-endian 16-bit values.
                        UInt16 ch = Convert.ToUInt16((db.dat[b] << 8) + (db.dat[b + 1]));
                        // Example: 0x5805 gives mode 11 (FireF) and channel 5. 0xFFFF gives mode
                        // 31, which no case matches, so that entry is ignored. 0x0000 marks normal
                        // channel 0.
                        int mode = (ch & 0xf800) >> 11;  // chの上位5bitを取り出して、
                        int bankCh = ch & 0x07ff;        // chの下位11bitを取り出す

                        switch (mode)
                        {
                            case (int)MemoryMode.NORMMEM:             //ノーマルメモリ
                                // Normal channels at or above 900 are dropped; for example, 0x0384
                                // (mode 0, channel 900) sets nothing.
                                if (bankCh < SKIPCH)
                                {
                                    db.NormalMemory[bankCh].Bank[bank_num] = true;
                                }
                                break;
                            case (int)MemoryMode.WXMEM:         //天気予報モード
                                // The special lists are indexed without a range check. A channel
                                // number at or past the list's size, such as WX 10, makes the
                                // BindingList indexer throw ArgumentOutOfRangeException, which
                                // stops Decode.
                                db.WxMemory[bankCh].Bank[bank_num] = true;
                                break;
                            case (int)MemoryMode.JRMEM:
                                db.JrMemory[bankCh].Bank[bank_num] = true;
                                break;
                            case (int)MemoryMode.VHFMEM:
                                db.VhfMemory[bankCh].Bank[bank_num] = true;
                                break;
                            case (int)MemoryMode.AMFMMEM:
                                db.AmFmMemory[bankCh].Bank[bank_num] = true;
                                break;
                            case (int)MemoryMode.SLPRMEM:
                                db.SlprMemory[bankCh].Bank[bank_num] = true;
                                break;
                            case (int)MemoryMode.TANPAMEM:
                                db.TanpaMemory[bankCh].Bank[bank_num] = true;
                                break;
                            case (int)MemoryMode.MICCMEM:
                                db.MicCMemory[bankCh].Bank[bank_num] = true;
                                break;
                            case (int)MemoryMode.RESCUEMEM:
                                db.RescueMemory[bankCh].Bank[bank_num] = true;
                                break;
                            case (int)MemoryMode.FIREFMEM:
                                db.FireFMemory[bankCh].Bank[bank_num] = true;
                                break;
                        }
                    }
                }
            }
        }
    }
}

/*
 * Holds one channel as plain settable values; Database keeps lists of these, and Encode and Decode
 * move each property to and from the image.
 */
using System;

namespace ADMS14
{
    /// <summary>
    /// One channel: frequencies in MHz, its settings, name, comment and one flag a bank.
    /// </summary>
    public class BandMemory
    {
        /// <summary>
        /// A decimal in MHz; the sub-kHz part, such as 145.00625, survives a round trip when Step
        /// is 1.
        /// </summary>
        public Decimal RxFrq { get; set; }

        public Decimal TxFrq { get; set; }

        public Decimal ShiftFrq { get; set; }

        public Int32 Step { get; set; }

        /// <summary>
        /// 0 to 3, or Encode throws FormatException. After Decode, 1 gives TxFrq = RxFrq −
        /// ShiftFrq, 2 gives RxFrq + ShiftFrq, and 3 keeps a separate TxFrq.
        /// </summary>
        public Int32 ShiftDir { get; set; }

        public Int32 Mode { get; set; }

        public Int32 SqlType { get; set; }

        public Int32 DigAnalog { get; set; }

        public Int32 TxOut { get; set; }

        /// <summary>
        /// The Shift_JIS byte count of MemName after Decode; "東京タワー" gives 10.
        /// </summary>
        public Int32 MemNameWidth { get; set; }

        public Int32 ToneFrq { get; set; }

        public Int32 DcsCode { get; set; }

        public Int32 PrTone { get; set; }

        public Int32 DcsDim { get; set; }

        public Int32 Smeter { get; set; }

        public Int32 Vibrator { get; set; }

        public Int32 Bell { get; set; }

        public Int32 Skip { get; set; }

        public Boolean ClockShift { get; set; }

        public Boolean HarfDev { get; set; }

        public Boolean AutoMode { get; set; }

        public Boolean AutoStep { get; set; }

        public Boolean Att { get; set; }

        public Boolean RadioRecv { get; set; }

        /// <summary>
        /// Marks the channel present; when it is false, the record is neither written nor read
        /// back.
        /// </summary>
        public Boolean MemDel { get; set; }

        public Boolean MemUse { get; set; }

        public Boolean RadioRecvFreq { get; set; }

        public Boolean BbandRecvNone { get; set; }

        public String MemName { get; set; }

        public String Comment { get; set; }

        /// <summary>
        /// Index 0 is bank 1.
        /// </summary>
        public Boolean[] Bank { get; set; } = new Boolean[24];
    }
}

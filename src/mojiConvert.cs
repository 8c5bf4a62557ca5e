/*
 * Turns channel names into Shift_JIS bytes and back, and DTMF digits into 4-bit codes and back,
 * with no state besides the shared encoding.
 */
using System;
using System.Text;

namespace ADMS14
{
    /// <summary>
    /// 文字変換：チャンネル名（Shift_JIS）とDTMFコード
    /// </summary>
    public static class mojiConvert
    {
        private static readonly Encoding encode = Encoding.GetEncoding("Shift_JIS");

        // DTMFコード 0x00～0x0F の文字
        private const string DtmfChars = "0123456789ABCD*#";

        /// <summary>
        /// 表示文字列をメモリーのコードにする。2バイト文字は分割しない。widthに使ったバイト数を返す
        /// </summary>
        public static void cnvDisplayToMemory(ref byte[] buff, ref int width, int size, String text)
        {
            // Reset first, so null text reports zero bytes used.
            width = 0;
            if (text == null)
                return;

            foreach (char c in text)
            {
                // Each character is encoded alone, so a two-byte character is never split. With
                // size 16, "Aあいうえおかきくけ" stops after き at 15 bytes, because く would need 17.
                byte[] code = encode.GetBytes(c.ToString());
                if (width + code.Length > size)
                    break;
                // Only the first width bytes are written; the rest of buff keeps what it held.
                code.CopyTo(buff, width);
                width += code.Length;
            }
        }

        /// <summary>
        /// メモリーのコードを表示文字列にする
        /// </summary>
        public static String cnvMemoryToDisplay(byte[] code, int width, int size)
        {
            // Decodes at most size bytes, even if width is larger.
            return encode.GetString(code, 0, Math.Min(width, size));
        }

        /// <summary>
        /// DTMFコードを文字にする（表にないコードは'\0'）
        /// </summary>
        public static char CnvToDtmfChar(byte code)
        {
            // Code 0x0F maps to '#'; codes 16 and above give '\0'.
            return code < DtmfChars.Length ? DtmfChars[code] : '\0';
        }

        /// <summary>
        /// 文字をDTMFコードにする（'\0'など表にない文字は未使用の0xFF）
        /// </summary>
        public static byte CnvToDtmfBin(char c)
        {
            int code = DtmfChars.IndexOf(c);
            // IndexOf returns −1 for '\0' or any character not in the table, which becomes 0xFF.
            return code < 0 ? (byte)0xFF : (byte)code;
        }
    }
}

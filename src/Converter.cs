using System;

namespace ADMS14
{
    /// <summary>
    /// Base class of the converters that move one area of the image to and from the lists.
    /// </summary>
    public class Converter
    {
        /// <summary>
        /// 文字列を指定の長さの文字配列にする（余りは'\0'、長い分は切り捨て）
        /// </summary>
        protected char[] CnvStringToChar(String text, int length)
        {
            char[] chars = new char[length];
            if (text != null)
            {
                text.CopyTo(0, chars, 0, Math.Min(text.Length, length));
            }
            return chars;
        }
    }
}

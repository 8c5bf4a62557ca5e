/*
 * Reads and writes comma-separated text files as rows of string fields kept in one in-memory list.
 * Callers set FileName and Encode (Shift_JIS unless changed) before calling Read or Write. Read
 * replaces the list with parsed rows and Data hands them out, while setting Data replaces the list
 * that Write then saves. Both methods catch failures in their main work and return false instead.
 */
using System.Collections.Generic;
using System.Text;
using Microsoft.VisualBasic.FileIO;
using System.IO;

namespace ADMS14
{
    public class CSVFile
    {
        string filename;
        Encoding encode;
        List<string[]> dataList;

        /// <summary>
        /// 初期化
        /// </summary>
        public CSVFile()
        {
            // Default encoding used by both Read and Write until Encode is reassigned.
            encode = Encoding.GetEncoding("Shift_JIS");
            dataList = new List<string[]>();
        }

        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName {
            get {
                return filename;
            }
            set {
                filename = value;
            }
        }

        /// <summary>
        /// 文字コード
        /// </summary>
        public Encoding Encode {
            get {
                return encode;
            }
            set {
                encode = value;
            }
        }

        /// <summary>
        /// データ
        /// Data[行][列]で取得できる
        /// </summary>
        public string[][] Data
        {
            get {
                // ToArray copies only the outer array, so editing Data[r][c] changes stored rows,
                // but replacing Data[r] does not.
                return dataList.ToArray();
            }
            set {
                // Clearing first makes assignment replace rather than append; a null value leaves
                // the list empty before AddRange throws.
                dataList.Clear();
                dataList.AddRange(value);
            }
        }

        /// <summary>
        /// 読込
        /// </summary>
        /// <remarks>
        /// 呼び出す直前にFileName、Encodeを指定する
        /// その後、Dataを使用してデータを取得
        /// </remarks>
        public bool Read()
        {
            /* 戻り値 */
            bool ret = false;

            // A missing file leaves the current rows untouched and returns false.
            if (File.Exists(filename))
            {
                TextFieldParser parser = null;
                // Cleared before parsing, so a failure partway leaves only the rows read before
                // the error.
                dataList.Clear();

                try
                {
                    parser = new TextFieldParser(filename, encode);
                    parser.TextFieldType = FieldType.Delimited;
                    parser.SetDelimiters(",");
                    // Leading and trailing spaces in fields are kept exactly as in the file.
                    parser.TrimWhiteSpace = false;

                    while (!parser.EndOfData)
                    {
                        // The parser handles quoting, so the line x,"1,2" yields two fields: x and
                        // 1,2.
                        string[] columns = parser.ReadFields();
                        dataList.Add(columns);
                    }
                    ret = true;
                }
                catch
                {
                    ret = false;
                }
                finally
                {
                    if (parser != null)
                    {
                        parser.Close();
                        parser.Dispose();
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// 書込
        /// </summary>
        /// <remarks>
        /// 呼び出す直前にFileName、Encode、Dataを指定しておく
        /// </remarks>
        public bool Write()
        {
            /* 戻り値 */
            bool ret = false;
            StreamWriter writer = null;

            try
            {
                // Passing false for append overwrites any existing file rather than adding to it.
                writer = new StreamWriter(filename, false, encode);

                for (int row = 0; row < dataList.Count; row++)
                {
                    string[] columns = dataList[row];
                    for (int col = 0; col < columns.Length; col++)
                    {
                        // A value holding a comma, quote or line break is quoted, its quotes doubled.
                        string field = columns[col];
                        // For example, say "hi" is written as "say ""hi""", while a null field is
                        // written as nothing.
                        if (field != null && field.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
                        {
                            field = "\"" + field.Replace("\"", "\"\"") + "\"";
                        }
                        writer.Write(field);
                        // Commas go only between fields, so a row with zero columns becomes an
                        // empty line.
                        if (col != (columns.Length - 1))
                        {
                            writer.Write(",");
                        }
                    }
                    // Each row ends with a bare LF, not CRLF.
                    writer.Write("\n");
                }
                ret = true;
            }
            catch
            {
                ret = false;
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                    writer.Dispose();
                }
            }

            return ret;
        }
    }
}

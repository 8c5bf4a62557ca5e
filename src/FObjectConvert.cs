/*
 * Copies one set of data between a Database and an FObject in either direction: ToFObject fills
 * the FObject from the Database, and ToDatabase writes the FObject back into the Database. Each
 * direction copies the raw byte buffer first, then the Comment string of every entry in fifteen
 * memory groups. The FObject's comment arrays set every loop count in both directions, so each
 * Database memory collection must hold at least as many entries as the matching FObject array.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace ADMS14 {
    /// <summary>
    /// Stateless helper with two static methods; the caller supplies both objects, and this class
    /// only fills the existing arrays and entries in them.
    /// </summary>
    public class FObjectConvert {

        /// <summary>
        /// Needs obj.buffer to be at least as long as db.Buffer, because CopyTo writes the whole
        /// source from index 0, and a shorter target throws before any comment is copied. Each loop
        /// indexes db by the length of obj's array. For example, with 1000 FObject slots but 900
        /// Database entries, index 900 throws after 900 comments are already set, leaving obj
        /// partly updated. Only the Comment strings are taken from the memory entries; no other
        /// field of an entry is read.
        /// </summary>
        public static void ToFObject(Database db, FObject obj) {
            //バッファ
            db.Buffer.CopyTo(obj.buffer, 0);
                          
            //ノーマルメモリコメント
            for (int i = 0, n = obj.NormalMemCmnt.Length; i < n; i++)
                obj.NormalMemCmnt[i] = db.NormalMemory[i].Comment;
            //スキップメモリコメント
            for (int i = 0, n = obj.SkipMemCmnt.Length; i < n; i++)
                obj.SkipMemCmnt[i] = db.SkipMemory[i].Comment;
            //PMSメモリコメント
            for (int i = 0, n = obj.PmsMemCmnt.Length; i < n; i++)
                obj.PmsMemCmnt[i] = db.PmsMemory[i].Comment;
            //HOMEメモリコメント
            for (int i = 0, n = obj.HomeMemCmnt.Length; i < n; i++)
                obj.HomeMemCmnt[i] = db.HomeMemory[i].Comment;
            //VFO-Aメモリコメント
            for (int i = 0, n = obj.VfoAMemCmnt.Length; i < n; i++)
                obj.VfoAMemCmnt[i] = db.VfoAMemory[i].Comment;
            //VFO-Bメモリコメント
            for (int i = 0, n = obj.VfoBMemCmnt.Length; i < n; i++)
                obj.VfoBMemCmnt[i] = db.VfoBMemory[i].Comment;
            //WX Memコメント
            for (int i = 0, n = obj.WxMemCmnt.Length; i < n; i++)
                obj.WxMemCmnt[i] = db.WxMemory[i].Comment;
            //AM/FMBCメモリコメント
            for (int i = 0, n = obj.AmFmMemCmnt.Length; i < n; i++)
                obj.AmFmMemCmnt[i] = db.AmFmMemory[i].Comment;
            //Select PRIORITYメモリコメント
            for (int i = 0, n = obj.SlprMemCmnt.Length; i < n; i++)
                obj.SlprMemCmnt[i] = db.SlprMemory[i].Comment;
            //TANPAメモリコメント
            for (int i = 0, n = obj.TanpaMemCmnt.Length; i < n; i++)
                obj.TanpaMemCmnt[i] = db.TanpaMemory[i].Comment;
            //マイクアップダウンメモリコメント
            for (int i = 0, n = obj.MicCMemCmnt.Length; i < n; i++)
                obj.MicCMemCmnt[i] = db.MicCMemory[i].Comment;
            //レスキューメモリコメント
            for (int i = 0, n = obj.RescueMemCmnt.Length; i < n; i++)
                obj.RescueMemCmnt[i] = db.RescueMemory[i].Comment;
            //ファイヤー(F)メモリコメント
            for (int i = 0, n = obj.FireFMemCmnt.Length; i < n; i++)
                obj.FireFMemCmnt[i] = db.FireFMemory[i].Comment;
            //Jrメモリコメント
            for (int i = 0, n = obj.JrMemCmnt.Length; i < n; i++)
                obj.JrMemCmnt[i] = db.JrMemory[i].Comment;
            //V/UHFQショートメモリコメント
            for (int i = 0, n = obj.VhfMemCmnt.Length; i < n; i++)
                obj.VhfMemCmnt[i] = db.VhfMemory[i].Comment;

        }

        /// <summary>
        /// Array.Copy moves exactly obj.buffer.Length bytes, so db.Buffer must be at least that
        /// long. If db.Buffer is longer, its bytes past that point keep their old values. The
        /// comment loops mirror ToFObject and use the same lengths and the same group order, so a
        /// round trip through both methods restores each comment to the slot it came from. A
        /// Database collection shorter than its FObject array throws partway through, and the
        /// groups already written stay changed.
        /// </summary>
        public static void ToDatabase(Database db, FObject obj) {
            //バッファ
            Array.Copy(obj.buffer, db.Buffer, obj.buffer.Length);

            //ノーマルメモリコメント
            for (int i = 0, n = obj.NormalMemCmnt.Length; i < n; i++)
                db.NormalMemory[i].Comment = obj.NormalMemCmnt[i];
            //スキップメモリコメント
            for (int i = 0, n = obj.SkipMemCmnt.Length; i < n; i++)
                db.SkipMemory[i].Comment = obj.SkipMemCmnt[i];
            //PMSメモリコメント
            for (int i = 0, n = obj.PmsMemCmnt.Length; i < n; i++)
                db.PmsMemory[i].Comment = obj.PmsMemCmnt[i];
            //HOMEメモリコメント
            for (int i = 0, n = obj.HomeMemCmnt.Length; i < n; i++)
                db.HomeMemory[i].Comment = obj.HomeMemCmnt[i];
            //VFO-Aメモリコメント
            for (int i = 0, n = obj.VfoAMemCmnt.Length; i < n; i++)
                db.VfoAMemory[i].Comment = obj.VfoAMemCmnt[i];
            //VFO-Bメモリコメント
            for (int i = 0, n = obj.VfoBMemCmnt.Length; i < n; i++)
                db.VfoBMemory[i].Comment = obj.VfoBMemCmnt[i];
            //WX Memコメント
            for (int i = 0, n = obj.WxMemCmnt.Length; i < n; i++)
                db.WxMemory[i].Comment = obj.WxMemCmnt[i];
            //AM/FMBCメモリコメント
            for (int i = 0, n = obj.AmFmMemCmnt.Length; i < n; i++)
                db.AmFmMemory[i].Comment = obj.AmFmMemCmnt[i];
            //Select PRIORITYメモリコメント
            for (int i = 0, n = obj.SlprMemCmnt.Length; i < n; i++)
                db.SlprMemory[i].Comment = obj.SlprMemCmnt[i];
            //TANPAメモリコメント
            for (int i = 0, n = obj.TanpaMemCmnt.Length; i < n; i++)
                db.TanpaMemory[i].Comment = obj.TanpaMemCmnt[i];
            //マイクアップダウンメモリコメント
            for (int i = 0, n = obj.MicCMemCmnt.Length; i < n; i++)
                db.MicCMemory[i].Comment = obj.MicCMemCmnt[i];
            //レスキューメモリコメント
            for (int i = 0, n = obj.RescueMemCmnt.Length; i < n; i++)
                db.RescueMemory[i].Comment = obj.RescueMemCmnt[i];
            //ファイヤー(F)メモリコメント
            for (int i = 0, n = obj.FireFMemCmnt.Length; i < n; i++)
                db.FireFMemory[i].Comment = obj.FireFMemCmnt[i];
            //Jrメモリコメント
            for (int i = 0, n = obj.JrMemCmnt.Length; i < n; i++)
                db.JrMemory[i].Comment = obj.JrMemCmnt[i];
            //V/UHFQショートメモリコメント
            for (int i = 0, n = obj.VhfMemCmnt.Length; i < n; i++)
                db.VhfMemory[i].Comment = obj.VhfMemCmnt[i];
        }

    }
}

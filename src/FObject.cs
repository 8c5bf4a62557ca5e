/*
 * A [Serializable] container that BinaryFormatter writes to disk. buffer carries the encoded image
 * as raw bytes, and the channel comments travel beside it as strings, one array per channel list.
 */
using System;

namespace ADMS14
{
    /// <summary>
    /// The file object the program saves with BinaryFormatter: the image and every list's channel
    /// comments, each as long as its Database list.
    /// </summary>
    [Serializable]
    public class FObject
    {
        /// <summary>
        /// Sized to the whole image so the complete encoded buffer can be carried.
        /// </summary>
        public byte[] buffer = new byte[Database.IMAGE_SIZE];

        /// <summary>
        /// Entry i holds the comment of channel i; entries stay null when a channel has none.
        /// </summary>
        public String[] NormalMemCmnt = new String[Database.NORMALMEMCHNUM];
        public String[] SkipMemCmnt = new String[Database.SKIPMEMCHNUM];
        public String[] PmsMemCmnt = new String[Database.PMSMEMCHNUM];
        public String[] HomeMemCmnt = new String[Database.HOMEMEMCHNUM];
        /// <summary>
        /// VFO A and VFO B both use VFOMEMCHNUM entries.
        /// </summary>
        public String[] VfoAMemCmnt = new String[Database.VFOMEMCHNUM];
        public String[] VfoBMemCmnt = new String[Database.VFOMEMCHNUM];
        public String[] WxMemCmnt = new String[Database.WXMEMCHNUM];
        public String[] AmFmMemCmnt = new String[Database.AMFMMEMCHNUM];
        public String[] SlprMemCmnt = new String[Database.SLPRMEMCHNUM];
        public String[] TanpaMemCmnt = new String[Database.TANPAMEMCHNUM];
        public String[] MicCMemCmnt = new String[Database.MICCMEMCHNUM];
        public String[] RescueMemCmnt = new String[Database.RESCUEMEMCHNUM];
        public String[] FireFMemCmnt = new String[Database.FIREFMEMCHNUM];
        public String[] JrMemCmnt = new String[Database.JRMEMCHNUM];
        public String[] VhfMemCmnt = new String[Database.VHFMEMCHNUM];
    }
}

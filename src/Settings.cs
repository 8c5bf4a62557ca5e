using System;

namespace ADMS14
{
    /// <summary>
    /// The program's shared settings: the radio's CPU type and country type.
    /// </summary>
    public class Settings
    {
        public static Settings Instance { get; } = new Settings();

        public Int32 CpuType { get; set; }

        public Int32 CountryType { get; set; }
    }
}

/*
 * Holds a bank name, an integer width and a boolean link flag.
 */
using System;

namespace ADMS14
{
    public class MemoryBank
    {
        public String BankName { get; set; }

        public Int32 BankWidth { get; set; }

        public Boolean BankLink { get; set; }
    }
}

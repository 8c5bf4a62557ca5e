/*
 * Holds a band name with two independent boolean flags, BandA and BandB.
 */
using System;

namespace ADMS14
{
    public class BandSelect
    {
        public String BandName { get; set; }

        public Boolean BandA { get; set; }

        public Boolean BandB { get; set; }
    }
}

/*
 * Pairs a call sign with a radio ID, both stored as strings.
 */
using System;

namespace ADMS14
{
    public class DpIdList
    {
        public String CallSign { get; set; }

        public String RadioId { get; set; }
    }
}

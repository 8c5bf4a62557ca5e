/*
 * Holds one DTMF code as a plain string, without format checks.
 */
using System;

namespace ADMS14
{
    public class DtmfMemory
    {
        public String Code { get; set; }
    }
}

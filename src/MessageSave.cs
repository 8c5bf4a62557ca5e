/*
 * Holds one message string in a settable property, without validation.
 */
using System;

namespace ADMS14
{
    public class MessageSave
    {
        public String Message { get; set; }
    }
}

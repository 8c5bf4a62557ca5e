/*
 * Holds a single category name as a settable string property.
 */
using System;

namespace ADMS14
{
    public class Category
    {
        public String Name {get;set;}
    }
}

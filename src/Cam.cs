/*
 * Holds a group name and five numbered pairs of list names and channel values, all stored as plain
 * strings without any checks.
 */
using System;

namespace ADMS14
{
    public class Cam
    {    
        public String GroupName {get;set;}

        public String ListName1 {get;set;}

        public String ListCh1 {get;set;}

        public String ListName2 {get;set;}

        public String ListCh2 {get;set;}

        public String ListName3 {get;set;}

        public String ListCh3 {get;set;}

        public String ListName4 {get;set;}

        public String ListCh4 {get;set;}

        public String ListName5 {get;set;}

        public String ListCh5 {get;set;}
    }
}

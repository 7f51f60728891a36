/*
 * Carries the details of an available version, namely its FileVersion number, a free-text
 * description and an UpdatePriority, whose Description texts ToDescription reads.
 */
using System;
using System.ComponentModel;

namespace UpdateLib
{
    public class NewVersionInfo
    {
        public FileVersion Version { get; set; }
        public String Description { get; set; }
        public UpdatePriority Priority { get; set; }
    }

    public enum UpdatePriority
    {
        [Description("Major")]
        Major = 0,
        [Description("Minor")]
        Minor = 1,
        [Description("Critical")]
        CriticalMinor = 2,
        [Description("Unknown")]
        Unknown = 3,
    }
}

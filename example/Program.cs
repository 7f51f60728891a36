/*
 * Prints whether the version in the first argument is newer than, the same as or older than the
 * named file's version, along with the priority's description.
 */
using System;
using System.Diagnostics;
using UpdateLib;

// Usage: <version a.b.c.d> <file path> <UpdatePriority name>
var info = new NewVersionInfo
{
    Version = args[0].ToFileVersion(),
    Priority = Enum.Parse<UpdatePriority>(args[2])
};

// ToFileVersion gives null for text that is not four integer parts.
if (info.Version == null)
{
    Console.WriteLine(args[0] + " is no version");
    return;
}

FileVersionInfo current = FileVersionInfo.GetVersionInfo(args[1]);
info.Description = info.Version.IsNewer(current) ? "newer than"
    : info.Version.IsSameVersion(current) ? "the same as" : "older than";
Console.WriteLine($"{args[0]} is {info.Description} {current.FileVersion}, priority {info.Priority.ToDescription()}");

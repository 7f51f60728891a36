/*
 * Extension methods that turn a dotted four-number string into a FileVersion, compare that
 * FileVersion against a FileVersionInfo, and read the display text of an UpdatePriority value. The
 * three comparison methods check the major, minor, build and private parts in that order and stop
 * at the first part that settles the answer.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace UpdateLib
{
    public static class Extensions
    {
        public static FileVersion ToFileVersion(this string version)
        {
            var parts = version.Split('.');
            if (parts.Count() != 4
                || !(parts.All(x => x.All(y => char.IsDigit(y))))
            )
            {
                return null;
            }

            return new FileVersion()
            {
                MajorPart = int.Parse(parts[0]),
                MinorPart = int.Parse(parts[1]),
                BuildPart = int.Parse(parts[2]),
                PrivatePart = int.Parse(parts[3])
            };
        }

        public static bool IsNewer(this FileVersion otherVersion, System.Diagnostics.FileVersionInfo currentVersion)
        {
            if (currentVersion.FileMajorPart < otherVersion.MajorPart)
            {
                return true;
            }
            if (currentVersion.FileMajorPart > otherVersion.MajorPart)
            {
                return false;
            }
            if (currentVersion.FileMinorPart < otherVersion.MinorPart)
            {
                return true;
            }
            if (currentVersion.FileMinorPart > otherVersion.MinorPart)
            {
                return false;
            }
            if (currentVersion.FileBuildPart < otherVersion.BuildPart)
            {
                return true;
            }
            if (currentVersion.FileBuildPart > otherVersion.BuildPart)
            {
                return false;
            }
            if (currentVersion.FilePrivatePart < otherVersion.PrivatePart)
            {
                return true;
            }
            return false;
        }

        public static bool IsOlder(this FileVersion otherVersion, System.Diagnostics.FileVersionInfo currentVersion)
        {
            if (currentVersion.FileMajorPart > otherVersion.MajorPart)
            {
                return true;
            }
            if (currentVersion.FileMajorPart < otherVersion.MajorPart)
            {
                return false;
            }
            if(currentVersion.FileMinorPart > otherVersion.MinorPart)
            {
                return true;
            }
            if (currentVersion.FileMinorPart < otherVersion.MinorPart)
            {
                return false;
            }
            if (currentVersion.FileBuildPart > otherVersion.BuildPart)
            {
                return true;
            }
            if (currentVersion.FileBuildPart < otherVersion.BuildPart)
            {
                return false;
            }
            if (currentVersion.FilePrivatePart > otherVersion.PrivatePart)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when all four parts match; any single differing part returns false at once.
        /// </summary>
        public static bool IsSameVersion(this FileVersion otherVersion, System.Diagnostics.FileVersionInfo currentVersion)
        {
            if (currentVersion.FileMajorPart != otherVersion.MajorPart)
            {
                return false;
            }
            if (currentVersion.FileMinorPart != otherVersion.MinorPart)
            {
                return false;
            }
            if (currentVersion.FileBuildPart != otherVersion.BuildPart)
            {
                return false;
            }
            if (currentVersion.FilePrivatePart != otherVersion.PrivatePart)
            {
                return false;
            }
            return true;
        }

        public static string ToDescription(this UpdatePriority value)
        {
            // Reflection looks up the enum field whose name matches value.ToString(), so the
            // Description text is returned when the field has one and the member name otherwise.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }
    }
}

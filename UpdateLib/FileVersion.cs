/*
 * Holds a version's four integer parts: major, minor, build and private.
 */
namespace UpdateLib
{
    public class FileVersion
    {
        public int MajorPart { get; set; }
        public int MinorPart { get; set; }
        public int BuildPart { get; set; }
        public int PrivatePart { get; set; }
    }
}

/*
 * Checks the UpdateLib extension methods: parsing dotted text into a FileVersion, comparing one
 * with the file version of the tests' own assembly, and describing an UpdatePriority.
 */
using System.Diagnostics;
using UpdateLib;
using Xunit;

public class UpdateLibTests
{
    [Fact]
    public void VersionStringGivesItsFourPartsOrNull()
    {
        FileVersion version = "1.2.3.4".ToFileVersion();

        Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { version.MajorPart, version.MinorPart, version.BuildPart, version.PrivatePart });
        // Too few parts or a non-numeric part gives null rather than a partial version.
        Assert.Null("1.2.3".ToFileVersion());
        Assert.Null("1.2.x.4".ToFileVersion());
    }

    // The tests' own assembly is built with the file version 1.2.3.4 (Tests.csproj).
    [Theory]
    [InlineData("1.2.3.4", false, false, true)]
    [InlineData("2.0.0.0", true, false, false)]
    [InlineData("0.9.9.9", false, true, false)]
    [InlineData("1.3.0.0", true, false, false)]
    [InlineData("1.1.9.9", false, true, false)]
    [InlineData("1.2.4.0", true, false, false)]
    [InlineData("1.2.2.9", false, true, false)]
    [InlineData("1.2.3.5", true, false, false)]
    [InlineData("1.2.3.3", false, true, false)]
    public void HigherPartDecidesOverTheLowerOnes(string version, bool newer, bool older, bool same)
    {
        FileVersion other = version.ToFileVersion();
        FileVersionInfo current = FileVersionInfo.GetVersionInfo(typeof(UpdateLibTests).Assembly.Location);

        Assert.Equal(newer, other.IsNewer(current));
        Assert.Equal(older, other.IsOlder(current));
        Assert.Equal(same, other.IsSameVersion(current));
    }

    [Fact]
    public void PriorityGivesItsDescription()
    {
        // The description, Critical, differs from the member name CriticalMinor, so this is more
        // than a name lookup.
        Assert.Equal("Critical", UpdatePriority.CriticalMinor.ToDescription());
    }
}

using System;
using RENTEREN.LicenseManager.Licensing.DataTypes;

namespace Tests.Licensing;

public class DataTypesTests
{
    [Theory]
    [InlineData("AB1-CD23-EF45-GH67-IJ89", true)]
    [InlineData("AB1-CD23-EF45-GH67-IJ8", false)]
    [InlineData("AB1_CD23-EF45-GH67-IJ89", false)]
    [InlineData("ABCD-CD2-EF45-GH67-IJ89", false)]
    [InlineData(null, false)]
    public void ActivationIDIsThreeThenFourGroupsOfFour(string value, bool valid)
    {
        Assert.Equal(valid, ActivationID.Parse(value));
        if (!valid)
            Assert.Throws<ArgumentException>(() => new ActivationID(value));
    }

    [Theory]
    [InlineData("00000A1B2C3D4E5F", true)]
    [InlineData("00000A1B2C3D4E5", false)]
    [InlineData("00000A1B2C3D4E5G", false)]
    public void HostIDIsSixteenHexDigits(string value, bool valid)
    {
        Assert.Equal(valid, HostID.Parse(value));
        if (!valid)
            Assert.Throws<ArgumentException>(() => new HostID(value));
    }

    public static TheoryData<string, string, Type> Names => new()
    {
        { "part", "AB-1234", null },
        { "part", new string('A', 25), null },
        { "part", new string('A', 26), typeof(ArgumentOutOfRangeException) },
        { "part", "", typeof(ArgumentOutOfRangeException) },
        { "part", "AB 1234", typeof(FormatException) },
        { "license", "Pro (2)", null },
        { "license", new string('A', 129), typeof(ArgumentOutOfRangeException) },
        { "license", "Pro/2", typeof(FormatException) },
        { "feature", "Report.Export", null },
        { "feature", new string('A', 31), typeof(ArgumentOutOfRangeException) },
        { "feature", "Report Export", typeof(FormatException) },
        { "feature", null, typeof(ArgumentNullException) },
    };

    [Theory]
    [MemberData(nameof(Names))]
    public void NamesCheckLengthThenPattern(string kind, string value, Type error)
    {
        Func<object> create = kind switch
        {
            "part" => () => new PartNumber(value),
            "license" => () => new LicenseName(value),
            _ => () => new FeatureName(value),
        };

        if (error == null)
            Assert.NotNull(create());
        else
            Assert.Throws(error, () => create());
    }

    [Theory]
    [InlineData(3, false)]
    [InlineData(4, true)]
    [InlineData(99, true)]
    [InlineData(100, false)]
    public void VersionRunsFromFourToNinetyNine(int value, bool valid)
    {
        if (valid)
            Assert.True(new LicenseVersion(value) >= new LicenseVersion(4));
        else
            Assert.Throws<ArgumentOutOfRangeException>(() => new LicenseVersion(value));
    }
}

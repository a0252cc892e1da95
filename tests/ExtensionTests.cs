/*
 * Exercises reflection helpers on the Person and Side fixtures, enum description and flag lookups,
 * the BetweenDate range check and two Drawing helpers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Xunit;

// Jobs 14 and 15: System.Extentions and System.Drawing.Extentions.
public class ExtensionTests
{
    /// <summary>
    /// Left has a description and Right has none, so the lookups cover both the attribute and the
    /// fallback to the name. Both is Left | Right.
    /// </summary>
    [Flags] public enum Side { None = 0, [Description("Left side")] Left = 1, Right = 2, Both = 3 }

    class Person { [Description("Full name")] public string Name { get; set; } public int Age { get; set; } }

    [Fact]
    public void Extentions_DescriptionsAttributesFlagsAndProperties()
    {
        PropertyInfo name = typeof(Person).GetProperty("Name"), age = typeof(Person).GetProperty("Age");
        Assert.Equal(new[] { "Full name", "Age" }, new[] { name.GetDescription(), age.GetDescription() });
        Assert.Equal("Full name", name.GetPropertyAttribute<DescriptionAttribute>().Description);
        Assert.Null(age.GetPropertyAttribute<DescriptionAttribute>());
        // 4 names no member, so the number itself comes back as text.
        Assert.Equal(new[] { "Left side", "Right", "4" }, new[] { Side.Left.GetDescription(), Side.Right.GetDescription(), ((Side)4).GetDescription() });
        // Every defined value whose bits are all set counts, and None, being zero, is always among
        // them.
        Assert.Equal(new Enum[] { Side.None, Side.Left, Side.Right, Side.Both }, Side.Both.GetFlags());
        Assert.Equal(new Enum[] { Side.None, Side.Right }, Side.Right.GetFlags());
        Assert.True(new Person().HasProperty("Age"));
        // Property names match case-sensitively.
        Assert.False(new Person().HasProperty("age"));
    }

    /// <summary>
    /// "Left" finds nothing because Left is known by its description, "Left side". Right has no
    /// description, so its name matches. No match gives the default, None.
    /// </summary>
    [Theory]
    [InlineData("Left side", Side.Left)]
    [InlineData("Right", Side.Right)]
    [InlineData("Left", Side.None)]
    [InlineData("nothing", Side.None)]
    public void GetValueFromDescription_MatchesDescriptionOrElseName(string text, Side expected)
        => Assert.Equal(expected, Side.Both.GetValueFromDescription(text));

    /// <summary>
    /// Both ends are included: a value equal to the end counts, while a day just before the start
    /// or just after the end does not.
    /// </summary>
    [Theory]
    [InlineData("2021-06-10", true)]
    [InlineData("2020-03-15 23:00", true)]
    [InlineData("2022-06-15", true)]
    [InlineData("2021-03-10", true)]
    [InlineData("2021-06-20", true)]
    [InlineData("2020-03-14", false)]
    [InlineData("2022-06-16", false)]
    [InlineData("2020-02-20", false)]
    [InlineData("2023-01-01", false)]
    public void BetweenDate_ComparesCalendarDaysOnly(string date, bool expected)
        => Assert.Equal(expected, DateTime.Parse(date).BetweenDate(new DateTime(2020, 3, 15, 12, 0, 0), new DateTime(2022, 6, 15)));

    [Fact]
    public void Drawing_ToRectangleRoundsAndAddBirghtnessClamps()
    {
        // 2.5 gives 2 and 3.5 gives 4, as rounding half to even does; 10.4 and 10.6 give 10 and
        // 11.
        Assert.Equal(new Rectangle(2, 4, 10, 11), new RectangleF(2.5f, 3.5f, 10.4f, 10.6f).ToRectangle());
        // Each channel moves by the amount and is clamped to 0..255, and alpha becomes 255: 250 +
        // 10 gives 255, and below, 5 - 10 gives 0.
        Assert.Equal(Color.FromArgb(255, 255, 110, 15), Color.FromArgb(128, 250, 100, 5).AddBirghtness(10));
        Assert.Equal(Color.FromArgb(255, 240, 90, 0), Color.FromArgb(128, 250, 100, 5).AddBirghtness(-10));
    }
}

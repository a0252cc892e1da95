/*
 * Checks WindowsColors as read from per-user registry values, the readable fore color rule,
 * Coloring.ColorList gradients and the Visualization geometry helpers. The registry test writes
 * its keys under HKEY_CURRENT_USER and deletes them in finally, so a failed assertion leaves
 * nothing behind for later runs.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Microsoft.Win32;
using Xunit;

public class DrawingTests
{
    const string Colors = @"Control Panel\Colors", Dwm = @"SOFTWARE\Microsoft\Windows\DWM", Accent = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Accent";

    [Fact]
    public void ColoringAndWindowsColorsFromTheRegistry()
    {
        try
        {
            // Values under Colors are red, green and blue as space-separated decimal text.
            using (var k = Registry.CurrentUser.CreateSubKey(Colors)) { k.SetValue("ActiveTitle", "10 20 30"); k.SetValue("TitleText", "255 255 255"); }
            // ColorizationColor is stored as 0xAARRGGBB, AccentColor and StartColorMenu as 0xAABBGGRR.
            using (var k = Registry.CurrentUser.CreateSubKey(Dwm)) { k.SetValue("ColorizationColor", unchecked((int)0xC40078D7)); k.SetValue("AccentColor", unchecked((int)0xFFD77800)); }
            using (var k = Registry.CurrentUser.CreateSubKey(Accent)) k.SetValue("StartColorMenu", unchecked((int)0xFF402010));
            Assert.Equal(Color.FromArgb(10, 20, 30), WindowsColors.ActiveTitle);
            Assert.Equal(Color.FromArgb(255, 255, 255), WindowsColors.TitleText);
            Assert.Equal(Color.FromArgb(0xC4, 0x00, 0x78, 0xD7), WindowsColors.Accent.ForeColor);
            // 0xFFD77800 read as AABBGGRR gives red 0x00, green 0x78 and blue 0xD7, that is (0,
            // 120, 215), with the alpha dropped.
            Assert.Equal(Color.FromArgb(0, 120, 215), WindowsColors.Accent.BackColor);
            // 0xFF402010 read the same way gives red 0x10, green 0x20 and blue 0x40.
            Assert.Equal(Color.FromArgb(0x10, 0x20, 0x40), WindowsColors.Accent.StartMenuBackColor);
            // (10, 20, 30) averages 20, far below the threshold, so the text is white.
            Assert.Equal(Color.White, WindowsColors.ActiveTitle.GetReadableForeColor());
        }
        finally
        {
            // false makes deleting a key that was never created a no-op instead of an exception.
            foreach (var key in new[] { Colors, Dwm, Accent }) Registry.CurrentUser.DeleteSubKeyTree(key, false);
        }
    }

    [Fact]
    public void ReadableForeColorAndColorListRules()
    {
        // Only an average above 128 gives black.
        Assert.Equal(Color.White, Color.FromArgb(128, 128, 128).GetReadableForeColor());
        // (255 + 0 + 132) / 3 = 129, just above 128, so the text is black.
        Assert.Equal(Color.Black, Color.FromArgb(255, 0, 132).GetReadableForeColor());
        // Each channel runs from start to end on its own, in even steps between them.
        var list = Coloring.ColorList(Color.FromArgb(0, 200, 100), Color.FromArgb(100, 0, 20), 4);
        // Four steps give six colors, start and end included, so red climbs (100 - 0) / 5 = 20 per
        // color and green falls 200 / 5 = 40.
        Assert.Equal(new[] { "0 200 100", "20 160 84", "40 120 68", "60 80 52", "80 40 36", "100 0 20" }, list.Select(c => $"{c.R} {c.G} {c.B}"));
        // Zero steps leave just the start and end colors.
        Assert.Equal(2, Coloring.ColorList(Color.Red, Color.Blue, 0).Count);
    }

    [Fact]
    public void VisualizationRotatesMergesAndRoundsRectangles()
    {
        // Turning (100, 60) by 90 degrees about the origin gives x = 100·0 - 60·1 = -60 and y =
        // 100·1 + 60·0 = 100. A full turn gives the point back, with rounding noise removed.
        Assert.Equal(new Point(-60, 100), Visualization.RotatePoint(new Point(100, 60), Point.Empty, 90));
        Assert.Equal(new Point(10, 0), Visualization.RotatePoint(new Point(10, 0), Point.Empty, 360));
        // Two columns on a 20 by 20 bitmap give 10 by 10 cells, filled in reading order. Each
        // image is stretched to fill its cell, even the 2-pixel one, and the fourth, unused cell
        // stays transparent (ARGB 0).
        using (var red = Filled(Color.Red, 2)) using (var blue = Filled(Color.Blue, 5))
        using (var merged = new[] { red, blue, red }.Merge(new Size(20, 20), 2))
            Assert.Equal(new[] { Color.Red, Color.Blue, Color.Red }.Select(c => c.ToArgb()).Append(0),
                new[] { merged.GetPixel(5, 5), merged.GetPixel(15, 5), merged.GetPixel(5, 15), merged.GetPixel(15, 15) }.Select(c => c.ToArgb()));
        // Only the top-left corner is rounded, so a point just inside it falls outside the path.
        // The square bottom-right corner still contains (108, 68).
        using (var path = new Rectangle(10, 20, 100, 50).ToRoundedRectangle(10, RectangleCorners.TopLeft))
        {
            Assert.False(path.IsVisible(11, 21));
            Assert.True(path.IsVisible(108, 68));
            Assert.True(path.IsVisible(60, 45));
        }
    }

    // Corners, halves and a radius of zero each take their own branch of Create.
    [Fact]
    public void RoundedRectangleCornersHalvesAndPlainRectangle()
    {
        var rect = new Rectangle(10, 20, 100, 50);
        using (var all = Visualization.RoundedRectangle.Create(rect, 10))
        using (var square = Visualization.RoundedRectangle.Create(new RectangleF(10.7f, 20, 100, 50), 0, RectangleCorners.All, WhichHalf.TopLeft))
        using (var top = Visualization.RoundedRectangle.Create(rect, 10, RectangleCorners.None, WhichHalf.TopLeft))
        using (var bottom = Visualization.RoundedRectangle.Create(rect, 10, RectangleCorners.BottomRight, WhichHalf.BottomRight))
        {
            Assert.Equal(new[] { false, false, true }, new[] { all.IsVisible(11, 21), all.IsVisible(108, 68), all.IsVisible(60, 45) });
            // The bounds round back to x 10, not 11, so the zero-radius branch does not keep the
            // fractional left edge of 10.7.
            Assert.Equal(rect, Rectangle.Round(square.GetBounds()));
            // The top-left half ends one pixel before the top-right corner square, on the top edge.
            Assert.Equal(new[] { new PointF(10, 70), new PointF(99, 20) }, new[] { top.PathPoints[0], top.PathPoints.Last() });
            // (20, 30) lies in the other half, and (109, 69) is cut off by the rounded
            // bottom-right corner.
            Assert.Equal(new[] { true, false, false }, new[] { bottom.IsVisible(100, 40), bottom.IsVisible(20, 30), bottom.IsVisible(109, 69) });
        }
    }

    static Bitmap Filled(Color color, int size)
    {
        var b = new Bitmap(size, size);
        // The caller owns the bitmap and disposes it.
        using (var g = Graphics.FromImage(b)) g.Clear(color);
        return b;
    }
}

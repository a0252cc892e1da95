/*
 * Exercises the library's form helpers against real controls. Each test builds controls, shows
 * them through Show, then checks positions, events or styles. Show pumps the message loop so that
 * handles and layout exist before anything is inspected. Pump is the shared wait: it runs
 * Application.DoEvents in 10 ms steps until a condition holds or a deadline passes, so timers,
 * resize relayout and the loading animation can finish on the test thread. Press feeds a built
 * message straight into a control's window target instead of moving the real pointer.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Jobs 5, 10, 11, 12 and 16: real controls on a form shown under the X server.
public class FormsTests
{
    /// <summary>
    /// The manual start position fixes the form at screen point 20,20 with a 400x300 client area,
    /// so the expected coordinates do not depend on the window manager. The 200 ms pump with a
    /// condition that is never true only lets the form map and lay out before the caller looks at
    /// it.
    /// </summary>
    static Form Show(params Control[] controls)
    {
        var f = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(20, 20), ClientSize = new Size(400, 300) };
        f.Controls.AddRange(controls);
        f.Show();
        Pump(() => false, 200);
        return f;
    }

    // Pumps the UI thread until done() holds or ms pass.
    static bool Pump(Func<bool> done, int ms = 5000)
    {
        var end = DateTime.Now.AddMilliseconds(ms);
        // DoEvents runs queued messages such as timer ticks, resize handlers and BeginInvoke
        // callbacks on this thread; the 10 ms sleep keeps the loop from spinning.
        while (!done() && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(10); }
        // The condition is checked once more after the deadline, so one that became true during
        // the last sleep still counts as success.
        return done();
    }

    /// <summary>
    /// The buttons are named b0, b1 and so on, and are cast to Control so the array fits the
    /// Control[] parameters of Show and the matrix.
    /// </summary>
    static Control[] Buttons(int n) => Enumerable.Range(0, n).Select(i => (Control)new Button { Text = "b" + i }).ToArray();

    /// <summary>
    /// Builds a 2x2 table of equal percent cells, each 100x50 at this 200x100 size, with one button
    /// in column 1, row 0. Column 0, row 0 is left empty, and the tests rely on both the empty cell
    /// and the filled one.
    /// </summary>
    static TableLayoutPanel Table()
    {
        var t = new TableLayoutPanel { ColumnCount = 2, RowCount = 2, Size = new Size(200, 100) };
        for (int i = 0; i < 2; i++) { t.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50)); t.RowStyles.Add(new RowStyle(SizeType.Percent, 50)); }
        t.Controls.Add(new Button { Text = "b" }, 1, 0);
        return t;
    }

    // A mouse button press handed to the control's own WndProc, as the X driver does.
    static void Press(Control c, Point p, int msg = 0x0201, int keys = 1)
    {
        // lParam packs the client point with Y in the high 16 bits and X in the low 16; for
        // example (30,70) becomes 70 << 16 | 30. wParam carries the key state.
        var m = Message.Create(c.Handle, msg, (IntPtr)keys, (IntPtr)((p.Y << 16) | p.X));
        // OnMessage hands the message to the control synchronously, so its effect is visible on
        // return without pumping.
        c.WindowTarget.OnMessage(ref m);
    }

    [Fact]
    public void Accumulations_YieldsParentThenEveryNestedControl()
    {
        var b = new Button(); var p = new Panel(); var l = new Label();
        p.Controls.Add(b);
        // The expected order is the form, then its direct children p and l in the order they were
        // added, then b nested inside p.
        using (var f = Show(p, l))
            Assert.Equal(new Control[] { f, p, l, b }, Accumulations.Controls(f));
    }

    [Fact]
    public void ControlMatrix_LaysOutRowsFirstAndRelaysAfterClear()
    {
        using (var f = Show())
        {
            var m = new ControlMatrix(100, 30, new Size(350, 200), 10, 20) { CellMargin = new ControlMatrix.Margin(5, 5) };
            var bs = Buttons(5);
            Assert.Equal(bs, m.AutoAddControls(bs, f));
            // 350 / 100 = 3 columns, rows of 3 and 2.
            Assert.Equal(new[] { new Point(15, 25), new Point(120, 25), new Point(225, 25), new Point(15, 60), new Point(120, 60) }, bs.Select(b => b.Location));
            Assert.All(bs, b => Assert.Same(f, b.Parent));
            // Each cell advances by its size plus one margin. So x = 10 + 5 + 105·col gives 15,
            // 120, 225, and y = 20 + 5 + 35·row gives 25, 60. The bounds add a trailing margin:
            // 3·105 + 5 = 320 wide and 2·35 + 5 = 75 high.
            Assert.Equal(new Rectangle(10, 20, 320, 75), m.Bounds);
            // DimensionGraphics is a path whose float bounds, once rounded, must equal the integer
            // Bounds.
            Assert.Equal(m.Bounds, Rectangle.Round(m.DimensionGraphics.GetBounds()));

            m.ClearDimensions();
            m.Location = Point.Empty;
            // Only two cells exist now. bs[1] lands at 5 + 105 = 110, 5 from the new origin. bs[2]
            // keeps its earlier location, and its slot in the returned array is null.
            m.CreateDimensions(2);
            var placed = m.AddControls(bs);
            Assert.Equal(new Point(110, 5), bs[1].Location);
            Assert.Equal(new Point(225, 25), bs[2].Location);
            Assert.Null(placed[2]);
        }
    }

    [Fact]
    public void ControlMatrix_VerticalFillsColumnsFirst()
    {
        var m = new ControlMatrix(new Size(100, 30), new Size(400, 80), new Point(10, 20), ControlMatrix.DirectionFlag.Vertical) { CellMargin = new ControlMatrix.Margin(5, 2) };
        m.CreateDimensions(3);
        // 80 / 30 = 2 rows, columns of 2 and 1.
        Assert.Equal(new[] { new Point(15, 22), new Point(15, 54), new Point(120, 22) }, m.CellBounds.Select(r => r.Location));
        // The column step is 100 + 5 and the row step is 30 + 2, so the second cell sits at y 22 +
        // 32 = 54. The bounds are 2·105 + 5 = 215 wide and 2·32 + 2 = 66 high.
        Assert.Equal(new Rectangle(10, 20, 215, 66), m.Bounds);
        Assert.Equal(m.Bounds, Rectangle.Round(m.DimensionGraphics.GetBounds()));
    }

    [Fact]
    public void ControlMatrix_AutoSizeRelaysOutOnResize()
    {
        using (var f = Show())
        {
            // This matrix follows the form's 400-wide client: four 100-wide columns with no margin
            // put the fifth button at 0,30.
            var m = new ControlMatrix(f, new Size(100, 30));
            var bs = m.AutoAddControls<Button>(Buttons(5), f);
            Assert.Equal(new Point(0, 30), bs[4].Location);
            // At 250 wide only two columns fit, so bs[4] moves to the third row at 0,60 and bs[1]
            // to the second column of the first row. The relayout runs from the message loop,
            // hence the Pump.
            f.ClientSize = new Size(250, 300);
            Assert.True(Pump(() => bs[4].Location == new Point(0, 60)), bs[4].Location.ToString());
            Assert.Equal(new Point(100, 0), bs[1].Location);
            // After the relayout the cell list still holds exactly one entry per control.
            Assert.Equal(5, m.CellBounds.Count);
        }
    }

    [Fact]
    public void ControlMatrix_ErrorPaths()
    {
        // Narrower than a cell: one column.
        var m = new ControlMatrix(100, 30, new Size(50, 200), 0, 0);
        m.CreateDimensions(2);
        // The second cell goes below the first at y 30 rather than beside it.
        Assert.Equal(new[] { new Point(0, 0), new Point(0, 30) }, m.CellBounds.Select(r => r.Location));
        using (var f = Show())
        {
            // Resized before any control is added.
            new ControlMatrix(f, new Size(100, 30));
            f.ClientSize = new Size(50, 300);
            // DoEvents lets the matrix handle the resize while it holds no controls.
            Application.DoEvents();
            // The generic overload casts each added control to its type argument, so a Label among
            // Buttons raises InvalidCastException.
            Assert.Throws<InvalidCastException>(() => new ControlMatrix(100, 30, new Size(300, 200), 0, 0).AutoAddControls<Button>(new Control[] { new Label() }, f));
        }
    }

    [Fact]
    public void TableControlChange_HighlightsCellAndRaisesClickOnItsGlyph()
    {
        var t = Table();
        using (Show(t))
        {
            // The point 150,20 falls in column 150 / 100 = 1 and row 20 / 50 = 0, the filled cell.
            // The change's glyph sits 15 pixels left of that button.
            var c = new TableControlChange(t, new Point(150, 20));
            Assert.Equal(new Point(1, 0), c.Column_Row);
            Assert.Same(t.GetControlFromPosition(1, 0), c.Control);
            Assert.Equal(new Point(c.Control.Left - 15, c.Control.Top), c.Bounds.Location);
            MouseEventArgs got = null;
            c.Click += (s, e) => got = e;
            Pump(() => false, 100);
            var glyph = new Point(c.Bounds.X + 1, c.Bounds.Y + 1);
            // A press on an empty cell away from the glyph, and a press on the glyph with another
            // message and key state, must both leave Click unraised.
            Press(t, new Point(30, 70));
            Press(t, glyph, 0x0204, 2);
            Assert.Null(got);
            // The default press on the glyph raises Click with the cell's origin, 1·100 = 100 and
            // 0, then resets Column and Row to -1. A second press raises nothing.
            Press(t, glyph);
            Assert.Equal(new Point(100, 0), got.Location);
            Assert.Equal(new Point(-1, -1), new Point(c.Column, c.Row));
            got = null;
            Press(t, glyph);
            Assert.Null(got);
        }
    }

    [Fact]
    public void TableControlChange_ThrowsForEmptyCellOrPointOutside()
    {
        var t = Table();
        using (Show(t))
        {
            // The point 50,20 is the empty cell at column 0, row 0. The point 250,20 lies past the
            // 200-wide table.
            Assert.Throws<NullReferenceException>(() => new TableControlChange(t, new Point(50, 20)));
            Assert.Throws<InvalidOperationException>(() => new TableControlChange(t, new Point(250, 20)));
        }
    }

    [Fact]
    public void TypingAssistant_IdlesOnceTypingStops()
    {
        var box = new TextBox();
        using (Show(box))
        {
            int idled = 0;
            // Each character comes 100 ms after the last, below the 400 ms idle delay, so the
            // callback must not fire while typing continues.
            box.TypingAssistant((s, e) => Interlocked.Increment(ref idled), 400);
            foreach (var ch in "typed") { box.AppendText(ch.ToString()); Pump(() => false, 100); }
            Assert.Equal(0, idled);
            Assert.True(Pump(() => idled > 0));
            // A further 600 ms with no typing shows the callback fires once per pause, not
            // repeatedly.
            Pump(() => false, 600);
            Assert.Equal(1, idled);
        }
    }

    /// <summary>
    /// DoubleBuffered and ResizeRedraw are non-public on Control, so they are read through
    /// reflection.
    /// </summary>
    static bool Protected(Control c, string name) => (bool)typeof(Control).GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);

    [Fact]
    public void Extentions_SetStylesCloneAndAnimateLoading()
    {
        var l = new Label { Text = "x", Size = new Size(123, 45) };
        using (Show(l))
        {
            l.DoubleBuffer(true);
            l.ResizeRedraw(true);
            Assert.True(Protected(l, "DoubleBuffered") && Protected(l, "ResizeRedraw"));
            var c = l.Clone();
            Assert.NotSame(l, c);
            // Anonymous types compare member by member, so this checks that the clone copied Text
            // and Size.
            Assert.Equal(new { l.Text, l.Size }, new { c.Text, c.Size });
            // The action sleeps 1200 ms. Meanwhile the label shows the first animation frame
            // "Loading ." and, once the action ends, the finish text.
            l.Loading("Loading", "Done", () => Thread.Sleep(1200));
            Assert.True(Pump(() => l.Text == "Loading ."));
            Assert.True(Pump(() => l.Text == "Done"));
        }
    }

    [Fact]
    public void Extentions_GetRowColOfScreenPoint()
    {
        var t = Table();
        using (Show(t))
        {
            // The point (150,70) is column 1, row 1, whose top-left is 100,50, while (99,49) is
            // still in cell 0,0. Points at x 200 or y 100 are on the table's far edge and give
            // null.
            Assert.Equal(new Point(1, 1), t.GetRowColIndex(t.PointToScreen(new Point(150, 70))));
            Assert.Equal(new Point(100, 50), t.GetRowColPos(t.PointToScreen(new Point(150, 70))));
            Assert.Equal(new Point(0, 0), t.GetRowColIndex(t.PointToScreen(new Point(99, 49))));
            Assert.Null(t.GetRowColIndex(t.PointToScreen(new Point(200, 20))));
            Assert.Null(t.GetRowColPos(t.PointToScreen(new Point(20, 100))));
        }
    }
}

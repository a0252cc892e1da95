using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class FormExTests
{
    static FormEx Open()
    {
        var f = new FormEx { Text = "Ex", Size = new Size(400, 300), StartPosition = FormStartPosition.Manual, Location = new Point(50, 50), TitlebarBackColor = Color.Teal, BorderColor = Color.Lime };
        f.Show();
        Application.DoEvents();
        return f;
    }

    // The pointer onto a client point of the form, then a left click there (FormEx reads the pointer).
    static void ClickAt(Form f, int x, int y)
    {
        Cursor.Position = f.PointToScreen(new Point(x, y));
        DialogDriver.Click(f);
        Application.DoEvents();
    }

    static IntPtr HitTest(Form f, int x, int y)
    {
        var p = Cursor.Position = f.PointToScreen(new Point(x, y));
        return Win32API.SendMessage(f.Handle, 0x0084, IntPtr.Zero, (IntPtr)(p.Y << 16 | p.X));
    }

    [Fact]
    public void TitlebarIsDrawnAndItsButtonsMaximiseAndClose()
    {
        using (var f = Open())
        {
            // Title bar from the grip (7) and half the border down; buttons 1.5 bar heights wide.
            int y = 8 + f.TitlebarHeight / 2, w = f.TitlebarHeight * 3 / 2;
            var shot = DialogDriver.Snap(f);
            Assert.Equal(Color.Teal.ToArgb(), shot.GetPixel(100, y).ToArgb());
            Assert.Equal(Color.Lime.ToArgb(), shot.GetPixel(7, 100).ToArgb());
            int moves = 0, leaves = 0;
            f.MouseMove += (s, e) => moves++;
            f.MouseLeave += (s, e) => leaves++;
            Win32API.SendMessage(f.Handle, 0x0200, IntPtr.Zero, (IntPtr)(100 << 16 | 100));
            Win32API.SendMessage(f.Handle, 0x02A3, IntPtr.Zero, IntPtr.Zero);
            Assert.Equal((1, 1), (moves, leaves));
            ClickAt(f, f.Width - 7 - w - w / 2, y);
            Assert.Equal(Screen.GetWorkingArea(f).Size, f.MaximumSize);
            Win32API.SendMessage(f.Handle, 0x0112, (IntPtr)0xF120, IntPtr.Zero);
            Assert.Equal(Size.Empty, f.MaximumSize);
            ClickAt(f, f.Width - 7 - w / 2, y);
            Assert.True(f.IsDisposed);
        }
    }

    [Fact]
    public void GripResizesAndTitlebarMovesUnlessTurnedOffOrMaximised()
    {
        using (var f = Open())
        {
            Assert.Equal((IntPtr)0x11, HitTest(f, f.Width - 2, f.Height - 2));
            Assert.Equal((IntPtr)0x0C, HitTest(f, 200, 2));
            Assert.Equal((IntPtr)2, HitTest(f, 100, 15));
            Win32API.SendMessage(f.Handle, 0x0112, (IntPtr)0xF030, IntPtr.Zero);
            Assert.NotEqual((IntPtr)0x11, HitTest(f, f.Width - 2, f.Height - 2));
            Win32API.SendMessage(f.Handle, 0x0112, (IntPtr)0xF120, IntPtr.Zero);
            Assert.Equal((IntPtr)0x11, HitTest(f, f.Width - 2, f.Height - 2));
            f.Resizable = f.Moveable = false;
            Assert.NotEqual((IntPtr)0x11, HitTest(f, f.Width - 2, f.Height - 2));
            Assert.NotEqual((IntPtr)2, HitTest(f, 100, 15));
        }
    }

    [Fact]
    public void SystemMenuOpensFromTheIconAndItsEntriesAct()
    {
        using (var f = Open())
        {
            bool extra = false;
            f.InsertSysMenuItem(0, "Extra", null, (s, e) => extra = true, "extra");
            f.RemoveSysMenuItem(SystemContextMenuEntry.Maximieren | SystemContextMenuEntry.Seperator);
            Assert.Equal(new[] { "extra", "minimieren", "schließen" }, f.SysContextMenu.Items.Cast<ToolStripItem>().Select(i => i.Name));
            ClickAt(f, 12, 12);
            Assert.True(f.SysContextMenu.Visible);
            f.SysContextMenu.Items["extra"].PerformClick();
            f.SysContextMenu.Items["schließen"].PerformClick();
            Assert.True(extra);
            Assert.True(f.IsDisposed);
        }
    }
}

/// <summary>Drives the dialogs on the UI thread: once the next modal dialog shows, act runs on it and
/// its button at index (left to right) is clicked; any modal dialog still open after 4 s is closed,
/// so no test hangs.</summary>
static class DialogDriver
{
    public static void Answer(int index, Action<Form> act)
    {
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        int ticks = 0;
        bool done = false;
        timer.Tick += (s, e) =>
        {
            var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (!done && form != null) { done = true; act?.Invoke(form); Click(Buttons(form)[index]); }
            if (++ticks > 40) { timer.Dispose(); Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => f.Close()); }
            else if (done && form == null) timer.Dispose();
        };
        timer.Start();
    }

    /// <summary>A left click as the X server delivers it: button down and up in the middle.</summary>
    public static void Click(Control c)
    {
        var at = (IntPtr)(c.Height / 2 << 16 | c.Width / 2);
        Win32API.SendMessage(c.Handle, 0x0201, (IntPtr)1, at);
        Win32API.SendMessage(c.Handle, 0x0202, IntPtr.Zero, at);
    }

    /// <summary>Moves the pointer onto the control and lets it take the enter event.</summary>
    public static void Hover(Control c)
    {
        Cursor.Position = c.PointToScreen(new Point(c.Width / 2, c.Height / 2));
        for (int i = 0; i < 10; i++) { Application.DoEvents(); Thread.Sleep(20); }
    }

    public static Bitmap Snap(Control c)
    {
        var bmp = new Bitmap(c.Width, c.Height);
        c.DrawToBitmap(bmp, new Rectangle(Point.Empty, c.Size));
        return bmp;
    }

    public static T[] All<T>(Control parent) => System.Collections.Accumulations.Controls(parent).OfType<T>().ToArray();

    /// <summary>The dialog's buttons from left to right.</summary>
    public static AnimationButton[] Buttons(Form f) => All<AnimationButton>(f).OrderBy(b => b.Left).ToArray();

    public static string Labels(Form f) => string.Join(" ", Buttons(f).Select(b => b.Text));

    public static AnimationButton Button(Form f, string text) => All<AnimationButton>(f).First(b => b.Text == text);

    /// <summary>A dialog's Value as text: items of a collection joined, a row by its second cell.</summary>
    public static string Text(object v) => v == null || v is string ? (string)v : string.Join(" ",
        ((System.Collections.IEnumerable)v).Cast<object>().Select(o => o is DataGridViewRow r ? r.Cells[1].Value : o is ListViewItem i ? i.Text : o));
}

/*
 * Drives the Feed dialogs through DialogDriver: an answer is queued, the modal dialog is shown,
 * and the result and value are checked against what the act step set up. The cases cover typing
 * and hover color, each button set and its order, what each box type returns, and the Task variant
 * with a FeedBoxDesigner, whose dialog the test disposes itself.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class FeedTests
{
    // Shows the dialog; once it is on screen, act runs, then the button at index (left to right)
    // is clicked. Gives the result and the value as text, read before the dialog is disposed.
    static (DialogResult Result, string Value) Run(Func<FeedResult> show, int index, Action<Form> act = null)
    {
        // The answer is queued before show, since show returns only once the click has closed the
        // dialog.
        DialogDriver.Answer(index, act);
        var r = show();
        using (r.FeedBox) return (r.Result, DialogDriver.Text(r.Value));
    }

    [Fact]
    public void TextBoxDialogReturnsTheTypedTextAndItsButtonsLightUp()
    {
        // Each pair starts with different values, so the last two asserts fail if the act step
        // never ran.
        int hover = 0, animate = 1, panelTop = 0, titlebarBottom = 1;
        var r = Run(() => Feed.Show("Name?", FeedBoxButtons.OKCancel, FeedBoxType.TextBox, "An", "Feed"), 1, f =>
        {
            // The panel lies below the dialog's title bar, which the top padding holds.
            panelTop = DialogDriver.All<TableLayoutPanel>(f).Single().Top;
            titlebarBottom = f.Padding.Top;
            DialogDriver.All<TextBox>(f).Single(t => t.Text == "An").Text = "Anna";
            var ok = DialogDriver.Button(f, "OK");
            DialogDriver.Hover(ok);
            // The pixel is sampled near the top middle after hovering and must equal AnimateColor,
            // the button's fill while lit.
            hover = DialogDriver.Snap(ok).GetPixel(ok.Width / 2, 4).ToArgb();
            animate = ok.AnimateColor.ToArgb();
        });
        Assert.Equal(DialogResult.OK, r.Result);
        Assert.Equal("Anna", r.Value);
        Assert.Equal(animate, hover);
        // Any panel top at or below the padding passes.
        Assert.InRange(panelTop, titlebarBottom, int.MaxValue);
    }

    /// <summary>
    /// Labels read left to right, and the index counts the same way: in "Nein Abbrechen Ja", index
    /// 1 is Abbrechen, giving Cancel.
    /// </summary>
    [Theory]
    [InlineData(FeedBoxButtons.OK, "OK", 0, DialogResult.OK)]
    [InlineData(FeedBoxButtons.YesNo, "Nein Ja", 0, DialogResult.No)]
    [InlineData(FeedBoxButtons.OKCancel, "Abbrechen OK", 0, DialogResult.Cancel)]
    [InlineData(FeedBoxButtons.YesNoCancel, "Nein Abbrechen Ja", 1, DialogResult.Cancel)]
    [InlineData(FeedBoxButtons.YesNoCancel, "Nein Abbrechen Ja", 2, DialogResult.Yes)]
    public void ButtonSetsLayOutTheirButtonsAndTheAffirmativeOneFillsValue(FeedBoxButtons buttons, string labels, int index, DialogResult expected)
    {
        string shown = null;
        var r = Run(() => Feed.Show("Sure?", buttons, FeedBoxType.TextBox, "v"), index, f => shown = DialogDriver.Labels(f));
        Assert.Equal(labels, shown);
        Assert.Equal(expected, r.Result);
        // Only Yes and OK hand back the source; every other result leaves the value null.
        Assert.Equal(expected == DialogResult.Yes || expected == DialogResult.OK ? "v" : null, r.Value);
    }

    [Theory]
    [InlineData(FeedBoxType.Message, null)]
    [InlineData(FeedBoxType.MultiLineTextBox, "text")]
    [InlineData(FeedBoxType.Login, "text")]
    [InlineData(FeedBoxType.DataSource, "Ben")]
    [InlineData(FeedBoxType.MultiSelection, "b c")]
    public void EachTypeReturnsWhatItsControlHolds(FeedBoxType type, string expected)
    {
        var table = new DataTable();
        table.Columns.Add("Team");
        table.Columns.Add("Name");
        table.Rows.Add("Blue", "Anna");
        table.Rows.Add("Red", "Ben");
        // The source is a DataTable for DataSource, a string array for MultiSelection and the text
        // "text" for the other types.
        object source = type == FeedBoxType.DataSource ? table : type == FeedBoxType.MultiSelection ? new[] { "a", "b", "c" } : (object)"text";
        var r = Run(() => Feed.Show("Which?", FeedBoxButtons.YesNo, type, source), 1, f =>
        {
            // Selects the second row (Ben) in any grid and items 1 and 2 (b and c) in any list
            // box. Index 1 on YesNo is Ja, so every case ends with Yes, and Message still gives
            // null.
            foreach (var grid in DialogDriver.All<DataGridView>(f)) { grid.ClearSelection(); grid.Rows[1].Selected = true; }
            foreach (var list in DialogDriver.All<ListBox>(f)) { list.ClearSelected(); list.SetSelected(1, true); list.SetSelected(2, true); }
        });
        Assert.Equal(DialogResult.Yes, r.Result);
        Assert.Equal(expected, r.Value);
    }

    [Fact]
    public void TaskVariantAppliesTheDesignerAndReturnsTheSelection()
    {
        // The asserts below tie these arguments to the dialog: size 400 by 250, Navy back and
        // Yellow fore on every button, a Teal border and buttons of 120 by 40.
        var design = new FeedBoxDesigner(new Size(400, 250), new Font(FontFamily.GenericSansSerif, 11), Color.Navy, Color.Yellow, Color.Teal, Color.White, Color.Empty, Color.Empty, new Size(120, 40));
        string labels = null;
        var task = Feed.Show("Pick", FeedBoxButtons.OKCancel, FeedBoxType.Selection, design, new[] { "a", "b" }, fd =>
        {
            // Runs on the task's thread before the dialog opens; the timer ticks in its modal loop.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // The timer is disposed first so the tick runs only once.
                timer.Dispose();
                labels = DialogDriver.Labels(fd);
                DialogDriver.All<ListBox>(fd)[0].SelectedIndex = 1;
                DialogDriver.Click(DialogDriver.Button(fd, "OK"));
            };
            timer.Start();
        }, "Task");
        // Show hands back a task that has not started, since Start would throw on one that had.
        task.Start();
        // The ten-second limit makes a dialog that never closes fail the test instead of hanging
        // it.
        Assert.True(task.Wait(10000));
        var r = task.Result;
        Assert.Equal(DialogResult.OK, r.Result);
        Assert.Equal("b", DialogDriver.Text(r.Value));
        Assert.Equal("Abbrechen OK", labels);
        Assert.Equal(new Size(400, 250), r.FeedBox.Size);
        Assert.All(DialogDriver.Buttons(r.FeedBox), b => Assert.Equal(new Size(120, 40), b.Size));
        Assert.Equal(Color.Teal, r.FeedBox.BorderColor);
        Assert.All(DialogDriver.All<AnimationButton>(r.FeedBox), b => Assert.Equal((Color.Navy, Color.Yellow), (b.BackColor, b.ForeColor)));
        // The Task variant leaves the dialog alive for these checks, so the test disposes it here.
        r.FeedBox.Dispose();
    }
}

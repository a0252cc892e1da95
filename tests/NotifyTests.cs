/*
 * Runs Notify.Show dialogs end to end. DialogDriver is told which button to click and gets a
 * callback with the open form. Each test inspects or edits the dialog's controls there, then
 * checks the returned NotifyResult. The tests cover the grouped grid writing edits back, button
 * sets with their labels and results, the value each dialog type returns, and applying a
 * NotifyDesigner's size and colours.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class NotifyTests
{
    // Shows the dialog; once it is on screen, act runs, then the button at index (left to right)
    // is clicked. A Value other than a DataTable is turned into text before the window is disposed.
    static NotifyResult Run(Func<NotifyResult> show, int index, Action<Form> act = null)
    {
        Form window = null;
        // The form is captured in the callback so it can be disposed after Show has returned.
        DialogDriver.Answer(index, f => { window = f; act?.Invoke(f); });
        var r = show();
        if (!(r.Value is DataTable)) r.Value = DialogDriver.Text(r.Value);
        window?.Dispose();
        return r;
    }

    static DataTable Table()
    {
        // The table holds two Blue rows and one Red row. Born is typed DateTime so the grid's date
        // handling applies.
        var table = new DataTable();
        table.Columns.Add("Team");
        table.Columns.Add("Name");
        table.Columns.Add("Born", typeof(DateTime));
        table.Rows.Add("Blue", "Anna", new DateTime(2000, 1, 2, 3, 4, 5));
        table.Rows.Add("Red", "Ben", new DateTime(2001, 1, 2, 3, 4, 5));
        table.Rows.Add("Blue", "Carl", new DateTime(2002, 1, 2, 3, 4, 5));
        return table;
    }

    /// <summary>
    /// Rows are joined by "|" and cells by ","; FormattedValue makes the grid's displayed text what
    /// gets compared.
    /// </summary>
    static string Dump(DataGridView grid) => string.Join("|", grid.Rows.Cast<DataGridViewRow>().Select(row => string.Join(",", row.Cells.Cast<DataGridViewCell>().Select(c => c.FormattedValue))));

    [Fact]
    public void GroupViewShowsRowsUnderGroupHeadersAndWritesEditsBack()
    {
        var table = Table();
        string rows = null;
        Color header = Color.Empty, border = Color.Empty;
        var r = Run(() => Notify.Show("Pick", "Teams", NotifyButtons.OK, NotifyType.GroupView, table), 0, f =>
        {
            var grid = DialogDriver.All<GroupView>(f).Single();
            rows = Dump(grid);
            header = grid.Rows[0].DefaultCellStyle.BackColor;
            border = ((FormEx)f).BorderColor;
            // Row 2 is the second Blue data row. Its edit is left open, so clicking OK must commit
            // it to the source table.
            grid.CurrentCell = grid.Rows[2].Cells[1];
            grid.BeginEdit(true);
            grid.EditingControl.Text = "Cleo";
        });
        // Each group begins with a header row holding only the group value and empty cells. Blue
        // comes before Red, and inside a group the rows keep table order, so the third table row
        // appears second.
        Assert.Equal($"Blue,,|Blue,Anna,{table.Rows[0][2]}|Blue,Carl,{table.Rows[2][2]}|Red,,|Red,Ben,{table.Rows[1][2]}", rows);
        // Header rows take the form's border colour as their back colour.
        Assert.Equal(border, header);
        Assert.Equal(DialogResult.OK, r.Result);
        // Value is the caller's own table, so the committed edit lands in it.
        Assert.Same(table, r.Value);
        Assert.Equal("Cleo", table.Rows[2]["Name"]);
        // Shown as dates alone, so the times of one day fall into one group.
        table.Rows.Add("Blue", "Dan", new DateTime(2000, 1, 2, 9, 0, 0));
        // Moving Born to ordinal 0 makes it the first column and so the group key.
        table.Columns["Born"].SetOrdinal(0);
        var day = new DateTime(2000, 1, 2).ToShortDateString();
        Assert.StartsWith($"{day},,|{day},Blue,Anna|{day},Blue,Dan|", Dump(new GroupView { DatetimeToDate = true, Source = table }));
    }

    [Theory]
    [InlineData(NotifyButtons.OK, "OK", 0, DialogResult.OK)]
    [InlineData(NotifyButtons.YesNo, "Ja Nein", 1, DialogResult.No)]
    [InlineData(NotifyButtons.OkCancel, "OK Abbrechen", 1, DialogResult.Cancel)]
    [InlineData(NotifyButtons.YesNoCancel, "Ja Nein Abbrechen", 0, DialogResult.Yes)]
    [InlineData(NotifyButtons.Custom, "Später Nie", 1, DialogResult.Ignore)]
    public void ButtonSetsLayOutTheirButtonsAndEachGivesItsResult(NotifyButtons buttons, string labels, int index, DialogResult expected)
    {
        string shown = null;
        // The index counts buttons left to right. For Custom, the two custom buttons replace the
        // built-in ones, and each returns its own ClickResult, so index 1 gives Ignore.
        var r = Run(() => Notify.Show("Sure?", "", buttons, new CustomNotifyButton { Text = "Später", ClickResult = DialogResult.Retry }, new CustomNotifyButton { Text = "Nie", ClickResult = DialogResult.Ignore }), index, f => shown = DialogDriver.Labels(f));
        Assert.Equal(labels, shown);
        Assert.Equal(expected, r.Result);
    }

    [Theory]
    [InlineData(NotifyType.Message, "[Empty]")]
    [InlineData(NotifyType.TextBox, "text")]
    [InlineData(NotifyType.Login, "text")]
    [InlineData(NotifyType.ListBox, "a")]
    [InlineData(NotifyType.ListView, "b")]
    [InlineData(NotifyType.DataGrid, "Bea")]
    public void EachTypeReturnsWhatItsControlHolds(NotifyType type, string expected)
    {
        var table = Table();
        // The source fits each type: a string array, ListView items, the table, or plain text for
        // the rest.
        object source = type == NotifyType.ListBox ? new[] { "a", "b" } : type == NotifyType.ListView ? new List<ListViewItem> { new ListViewItem("a"), new ListViewItem("b") } : type == NotifyType.DataGrid ? table : (object)"text";
        var r = Run(() => Notify.Show("", "Type", NotifyButtons.OK, type, source), 0, f =>
        {
            // Selecting item 1 makes the ListView dialog return "b".
            foreach (var list in DialogDriver.All<ListView>(f)) list.Items[1].Selected = true;
            // A cell left in edit: OK commits it.
            foreach (var grid in DialogDriver.All<DataGridView>(f))
            {
                grid.CurrentCell = grid.Rows[1].Cells[1];
                grid.BeginEdit(true);
                grid.EditingControl.Text = "Bea";
            }
        });
        Assert.Equal(DialogResult.OK, r.Result);
        // For the grid, the returned table's row 1, column 1 must hold the committed edit.
        Assert.Equal(expected, r.Value is DataTable t ? t.Rows[1][1] : r.Value);
    }

    [Fact]
    public void DesignerIsAppliedAndButtonsLightUpOnTheBorder()
    {
        // Titlebar uses collection-initializer syntax, so it sets members on the existing Titlebar
        // object rather than replacing it.
        var design = new NotifyDesigner { BackColor = Color.Navy, ForeColor = Color.White, BorderColor = Color.Teal, Size = new Size(420, 220), Font = new Font(FontFamily.GenericSansSerif, 10), Radius = 6, Titlebar = { BackColor = Color.Teal, ForeColor = Color.White } };
        design.Buttons.BackColor = Color.Olive;
        design.Buttons.Radius = 4;
        Size size = Size.Empty;
        int[] pixels = null, expected = null;
        var r = Run(() => Notify.Show("Designed", "Design", NotifyButtons.YesNo, NotifyType.Message, null, null, design), 0, f =>
        {
            size = f.Size;
            // Hovering should colour the button's edge: the pixel at the middle of its left edge
            // must take AnimateColor, while one inside near the top keeps the designer's olive
            // back colour.
            var yes = DialogDriver.Button(f, "Ja");
            DialogDriver.Hover(yes);
            var shot = DialogDriver.Snap(yes);
            pixels = new[] { shot.GetPixel(1, yes.Height / 2).ToArgb(), shot.GetPixel(yes.Width / 2, 4).ToArgb() };
            expected = new[] { yes.AnimateColor.ToArgb(), Color.Olive.ToArgb() };
        });
        Assert.Equal(DialogResult.Yes, r.Result);
        // The dialog takes the designer's exact size.
        Assert.Equal(new Size(420, 220), size);
        Assert.Equal(expected, pixels);
    }
}

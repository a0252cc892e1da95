/*
 * Builds the window, a label for results and a three-row table, and wires each button's Click to a
 * dialog whose answer is written into the label. It then places the buttons and runs the message
 * loop until the window closes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

// Example: a FormEx window with AnimationButtons laid out by ControlMatrix; one opens a Feed text
// box, the other a Notify group view over a DataTable, and the result is shown in the window.
static class Program
{
    /// <summary>
    /// Windows Forms needs a single-threaded apartment on its UI thread, for example for dialogs
    /// and the clipboard.
    /// </summary>
    [STAThread]
    static void Main()
    {
        FormEx form = new FormEx() { Text = "Example", ClientSize = new Size(420, 200), BackColor = Color.FromArgb(30, 30, 30), ForeColor = Color.White };
        Label result = new Label() { Location = new Point(20, 120), Size = new Size(380, 60) };

        DataTable table = new DataTable();
        table.Columns.Add("Team");
        table.Columns.Add("Name");
        table.Rows.Add("Blue", "Anna");
        table.Rows.Add("Red", "Ben");
        table.Rows.Add("Blue", "Carl");

        AnimationButton feed = new AnimationButton() { Text = "Feed", Animation = true, AnimateColor = Color.SteelBlue, BorderColor = Color.Gray, BorderSize = 1 };
        feed.Click += (sender, e) =>
        {
            // The fourth argument, null, gives the text box no starting text; after OK with a name
            // typed, the label reads e.g. "OK: Anna".
            FeedResult r = Feed.Show("Your name?", FeedBoxButtons.OKCancel, FeedBoxType.TextBox, null, "Feed");
            result.Text = r.Result + ": " + r.Value;
        };
        AnimationButton notify = new AnimationButton() { Text = "Notify", Animation = true, AnimateColor = Color.SteelBlue, BorderColor = Color.Gray, BorderSize = 1 };
        notify.Click += (sender, e) =>
        {
            NotifyResult r = Notify.Show("Pick a row", "Notify", NotifyButtons.OkCancel, NotifyType.GroupView, table);
            // When the value is a collection of selected rows with at least one row, the first
            // row's cells are joined, e.g. "OK: Blue, Anna"; any other value is shown as it is.
            result.Text = r.Result + ": " + (r.Value is DataGridViewSelectedRowCollection rows && rows.Count > 0 ? string.Join(", ", ((DataGridViewRow)rows[0]).Cells.Cast<DataGridViewCell>().Select(c => c.Value)) : r.Value);
        };

        new ControlMatrix(new Size(120, 35), new Size(400, 100), new Point(10, 50)) { CellMargin = new ControlMatrix.Margin(10, 10) }.AutoAddControls(new Control[] { feed, notify }, form);
        form.Controls.Add(result);
        Application.Run(form);
    }
}

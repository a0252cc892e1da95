using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms
{
    /// <summary>
    /// Stellt die Zeilen einer DataTable nach der ersten Spalte gruppiert dar. Jede Gruppe erhält eine Kopfzeile mit ihrem Wert
    /// </summary>
    [Description("Stellt die Zeilen einer DataTable nach der ersten Spalte gruppiert dar. Jede Gruppe erhält eine Kopfzeile mit ihrem Wert")]
    public class GroupView : DataGridView
    {
        /// <summary>
        /// Position der Gruppenkopfzeile
        /// </summary>
        public enum GroupAlignmentEnum { Top }

        private GroupAlignmentEnum _groupalignment = GroupAlignmentEnum.Top;
        private bool _datetimetodate = false;
        private Color _groupbackcolor = SystemColors.ControlDark;
        private Color _groupforecolor = SystemColors.ControlText;
        private DataTable _source = null;

        public GroupView()
        {
            // New rows would belong to no group and never reach the source.
            AllowUserToAddRows = false;
        }

        /// <summary>
        /// Position der Gruppenkopfzeile
        /// </summary>
        [DefaultValue(typeof(GroupAlignmentEnum), "Top")]
        [Description("Position der Gruppenkopfzeile")]
        public GroupAlignmentEnum GroupAlignment { get => _groupalignment; set { _groupalignment = value; Fill(); } }

        /// <summary>
        /// Zeigt von Datums- und Zeitwerten nur das Datum an
        /// </summary>
        [DefaultValue(false)]
        [Description("Zeigt von Datums- und Zeitwerten nur das Datum an")]
        public bool DatetimeToDate { get => _datetimetodate; set { _datetimetodate = value; Fill(); } }

        /// <summary>
        /// Hintergrundfarbe der Gruppenkopfzeilen
        /// </summary>
        [DefaultValue(typeof(Color), "ControlDark")]
        [Description("Hintergrundfarbe der Gruppenkopfzeilen")]
        public Color GroupBackColor { get => _groupbackcolor; set { _groupbackcolor = value; Fill(); } }

        /// <summary>
        /// Schriftfarbe der Gruppenkopfzeilen
        /// </summary>
        [DefaultValue(typeof(Color), "ControlText")]
        [Description("Schriftfarbe der Gruppenkopfzeilen")]
        public Color GroupForeColor { get => _groupforecolor; set { _groupforecolor = value; Fill(); } }

        /// <summary>
        /// Die darzustellende Tabelle. Bearbeitete Zellen werden in sie zurückgeschrieben
        /// </summary>
        [DefaultValue(null)]
        [Description("Die darzustellende Tabelle. Bearbeitete Zellen werden in sie zurückgeschrieben")]
        public DataTable Source { get => _source; set { _source = value; Fill(); } }

        /// <summary>
        /// Rebuilds the grid unbound: one column per DataColumn, then per group (in the order its
        /// value first appears) a read-only header row carrying the value, followed by the group's
        /// rows. A data row keeps its DataRow in Tag, so an edit can be written back.
        /// </summary>
        private void Fill()
        {
            Rows.Clear();
            Columns.Clear();
            if (_source == null || _source.Columns.Count == 0) return;
            foreach (DataColumn column in _source.Columns)
            {
                var gridcolumn = new DataGridViewTextBoxColumn() { Name = column.ColumnName, HeaderText = column.Caption, ValueType = column.DataType, SortMode = DataGridViewColumnSortMode.NotSortable };
                if (_datetimetodate && column.DataType == typeof(DateTime)) gridcolumn.DefaultCellStyle.Format = "d";
                Columns.Add(gridcolumn);
            }
            // Rows are grouped by the first column as shown, so with DatetimeToDate the times of
            // one day fall into one group.
            foreach (var group in _source.Rows.Cast<DataRow>().GroupBy(row => GroupText(row[0])))
            {
                var header = Rows[Rows.Add()];
                header.Cells[0].ValueType = typeof(string);
                header.Cells[0].Value = group.Key;
                header.ReadOnly = true;
                header.DefaultCellStyle.BackColor = _groupbackcolor;
                header.DefaultCellStyle.ForeColor = _groupforecolor;
                header.DefaultCellStyle.SelectionBackColor = _groupbackcolor;
                header.DefaultCellStyle.SelectionForeColor = _groupforecolor;
                header.DefaultCellStyle.Font = new Font(Font, FontStyle.Bold);
                foreach (var row in group)
                    Rows[Rows.Add(row.ItemArray)].Tag = row;
            }
        }

        private string GroupText(object value)
        {
            return _datetimetodate && value is DateTime date ? date.ToShortDateString() : value.ToString();
        }

        /// <summary>
        /// Writes a changed cell of a data row into its DataRow before CellValueChanged is raised.
        /// </summary>
        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && Rows[e.RowIndex].Tag is DataRow row)
                row[e.ColumnIndex] = Rows[e.RowIndex].Cells[e.ColumnIndex].Value ?? DBNull.Value;
            base.OnCellValueChanged(e);
        }
    }
}

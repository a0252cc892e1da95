using System.Data;
using System.Drawing;

namespace System.Windows.Forms
{
    public class GroupView : DataGridView
    {
        public enum GroupAlignmentEnum { Top }
        public GroupAlignmentEnum GroupAlignment { get; set; }
        public bool DatetimeToDate { get; set; }
        public Color GroupBackColor { get; set; }
        public Color GroupForeColor { get; set; }
        public DataTable Source { get; set; }
    }
}

/*
 * Lays out WinForms controls in a grid of equal cells, marks a TableLayoutPanel cell with a
 * clickable glyph, and reports when typing pauses. ControlMatrix computes cell rectangles in
 * CreateDimensions from the cell size, the available size and the fill direction, then AddControls
 * or AutoAddControls moves and resizes controls into those cells. When a ControlMatrix is built
 * from a parent, it re-runs that layout on every parent resize and keeps a screen-translated copy
 * of the band outlines on every parent move. TableControlChange hooks a table's Paint and
 * MouseDown events to draw a marker beside one cell's control, raises Click once, and then unhooks
 * itself. TypingAssistant restarts a one-shot timer on each TextChanged call and raises Idled when
 * the wait elapses without another call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    /// <summary>
    /// Fits controls into cells that fill rows (Horizontal) or columns (Vertical) of a fixed-size
    /// area. CellBounds, DimensionGraphics and dimensions accumulate with each CreateDimensions
    /// call and are emptied only by ClearDimensions.
    /// </summary>
    public class ControlMatrix
    {
        /// <summary>
        /// Gap in pixels added between cells and around the grid edge: Horizontal applies along X
        /// and Vertical along Y.
        /// </summary>
        public struct Margin
        {
            public int Horizontal { get; }
            public int Vertical { get; }

            public Margin(int horizontal, int vertical)
            {
                Horizontal = horizontal;
                Vertical = vertical;
            }
        }

        /// <summary>
        /// One row or column of the grid. In Horizontal layouts Row is the row index and Columns is
        /// the number of cells in it; in Vertical layouts Row is the number of cells and Columns is
        /// the column index.
        /// </summary>
        public struct Dimension
        {
            public int Row { get; }
            public int Columns { get; }

            public Dimension(int row, int columns)
            {
                Row = row;
                Columns = columns;
            }
        }

        public enum DirectionFlag { Horizontal = 0, Vertical = 1 }

        /// <summary>
        /// CellSize, CellWidth and CellHeight are fixed in the constructor using the margin current
        /// at that point, which is always zero from its initializer. A margin set later therefore
        /// changes only the spacing in CreateDimensions, not the cell size.
        /// </summary>
        public Margin CellMargin { get => cellmargin; set => cellmargin = value; }

        /// <summary>
        /// These stay zero with the parameterless constructor. CreateDimensions divides tempSize by
        /// CellWidth or CellHeight, so it needs a constructor that sets a non-zero cell size.
        /// </summary>
        public Size CellSize { get; } = Size.Empty;
        public int CellWidth { get; } = 0;
        public int CellHeight { get; } = 0;
        private Margin cellmargin = new Margin(0, 0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Rectangle bounds = new Rectangle();

        public GraphicsPath DimensionGraphics { get; } = new GraphicsPath();

        /// <summary>
        /// Area the grid must fit into. It sets how many cells fit per row or column and is
        /// replaced with the parent's client size on each resize.
        /// </summary>
        private Size tempSize = Size.Empty;
        private Dimension[] dimensions = new Dimension[0];

        private int control_count = 0;
        /// <summary>
        /// Controls last placed by AddControls or AutoAddControls; the resize handler lays them out
        /// again from here.
        /// </summary>
        private Control[] controlcollection = new Control[0];
        public Point Location { get; set; } = Point.Empty;
        /// <summary>
        /// DimensionGraphics translated to the parent's screen position on each parent Move, and
        /// reset to an untranslated copy by CreateDimensions.
        /// </summary>
        public GraphicsPath DesktopGraphicsPath { get; private set; } = new GraphicsPath();
        public Dimension[] Dimensions { get => dimensions; }
        public Rectangle Bounds { get => bounds; private set => bounds = value; }
        public int X { get; } = 0;
        public int Y { get; } = 0;

        public Size Size { get; private set; } = Size.Empty;

        public int Width { get; set; } = 0;
        public int Height { get; set; } = 0;

        public DirectionFlag Direction { get; set; } = DirectionFlag.Horizontal;

        /// <summary>
        /// Cell rectangles in fill order, appended by CreateDimensions. Index i is the cell for the
        /// i-th control passed to AddControls or AutoAddControls.
        /// </summary>
        public List<Rectangle> CellBounds { get; } = new List<Rectangle>();

        public ControlMatrix() { }

        /// <summary>
        /// Takes the origin and available size from the parent's client area and subscribes to
        /// Resize through AutoSize, so the grid reflows automatically. CreateDimensions is not
        /// called here, so nothing is laid out until controls are added.
        /// </summary>
        public ControlMatrix(Control parent, Size cell_size, DirectionFlag direction = DirectionFlag.Horizontal)
        {
            this.CellSize = new Size(cell_size.Width + CellMargin.Horizontal, cell_size.Height + CellMargin.Vertical);
            this.CellWidth = CellSize.Width;
            this.CellHeight = CellSize.Height;
            this.Location = parent.ClientRectangle.Location;
            this.X = parent.ClientRectangle.X;
            this.Y = parent.ClientRectangle.Y;
            this.tempSize = parent.ClientSize;
            this.Width = parent.ClientSize.Width;
            this.Height = parent.ClientSize.Height;
            this.Direction = direction;
            AutoSize(parent);
            // The offset adds half the non-client width (one side border) to X, and the non-client
            // height minus that border to Y. For example, a window at (100, 50) that is 216 wide
            // with a 200 client and 239 high with a 200 client gives a border of 8 and a shift to
            // (108, 81).
            parent.Move += new EventHandler((sender, e) => 
            {
                DesktopGraphicsPath = (GraphicsPath) DimensionGraphics.Clone();
                Matrix mx = new Matrix();
                mx.Translate(((Control)sender).Bounds.X + (((Control) sender).Width - ((Control) sender).ClientSize.Width) / 2, ((Control)sender).Bounds.Y + (((Control) sender).Height - ((Control)sender).ClientSize.Height - (((Control) sender).Width - ((Control) sender).ClientSize.Width)/2));
                DesktopGraphicsPath.Transform(mx);         
            });
        }

        /// <summary>
        /// The remaining constructors differ only in how the cell size and location are passed.
        /// None of them subscribes to parent events, so callers run ClearDimensions and
        /// CreateDimensions themselves when the area changes.
        /// </summary>
        public ControlMatrix(Size cell_size, Size temp_size, Point location, DirectionFlag direction = DirectionFlag.Horizontal)
        {
            this.CellSize = new Size(cell_size.Width + CellMargin.Horizontal, cell_size.Height + CellMargin.Vertical);
            this.CellWidth = CellSize.Width;
            this.CellHeight = CellSize.Height;
            this.Location = location;
            this.X = location.X;
            this.Y = location.Y;
            this.tempSize = temp_size;
            this.Width = temp_size.Width;
            this.Height = temp_size.Height;
            this.Direction = direction;
        }

        public ControlMatrix(int cell_width, int cell_height, Size temp_size, Point location, DirectionFlag direction = DirectionFlag.Horizontal)
        {
            this.CellWidth = cell_width + CellMargin.Horizontal;
            this.CellHeight = cell_height + CellMargin.Vertical;
            this.CellSize = new Size(CellWidth, CellHeight);
            this.Location = location;
            this.X = location.X;
            this.Y = location.Y;
            this.tempSize = temp_size;
            this.Width = temp_size.Width;
            this.Height = temp_size.Height;
            this.Direction = direction;
        }

        public ControlMatrix(int cell_width, int cell_height, Size temp_size, int x, int y,DirectionFlag direction = DirectionFlag.Horizontal)
        {
            this.CellWidth = cell_width + CellMargin.Horizontal;
            this.CellHeight = cell_height + CellMargin.Vertical;
            this.CellSize = new Size(CellWidth, CellHeight);
            this.Location = new Point(x, y);
            this.X = x;
            this.Y = y;
            this.tempSize = temp_size;
            this.Width = temp_size.Width;
            this.Height = temp_size.Height;
            this.Direction = direction;
        }

        public ControlMatrix(Size cell_size, Size temp_size, int x, int y, DirectionFlag direction = DirectionFlag.Horizontal)
        {
            this.CellSize = new Size(cell_size.Width + CellMargin.Horizontal, cell_size.Height + CellMargin.Vertical);
            this.CellWidth = CellSize.Width;
            this.CellHeight = CellSize.Height;
            this.CellSize = new Size(CellWidth, CellHeight);
            this.Location = new Point(x, y);
            this.X = x;
            this.Y = y;
            this.tempSize = temp_size;
            this.Width = temp_size.Width;
            this.Height = temp_size.Height;
            this.Direction = direction;
        }

        /// <summary>
        /// Builds cell and band rectangles for items cells without clearing earlier results, so
        /// call ClearDimensions first when re-laying out. Size covers all cells plus margins, and
        /// Bounds is Size placed at Location.
        /// </summary>
        public void CreateDimensions(int items)
        {
            int column = 0, row = 0;
            Rectangle[] rects = new Rectangle[0];
            if (Direction == DirectionFlag.Horizontal)
            {
                // Whole cells that fit across tempSize.Width, capped at items, and at least one.
                // For example, width 350, CellWidth 100 and 5 items give 3 columns and ceil(5/3) =
                // 2 rows.
                column = Math.Max(1, items > (tempSize.Width / CellWidth) ? tempSize.Width / CellWidth : items);
                // The ceiling is zero only when items is zero, which still yields one row.
                row = (int)Math.Ceiling((decimal)items / (decimal)column) == 0 ? 1 : (int)Math.Ceiling((decimal)items / (decimal)column);
                Size = new Size(column * (CellWidth + CellMargin.Horizontal) + CellMargin.Horizontal, row * (CellHeight + CellMargin.Vertical) + CellMargin.Vertical);
                for (int r = 0; r < row; r++)
                {
                    Array.Resize(ref dimensions, r + 1);
                    Array.Resize(ref rects, r + 1);
                    // Each row takes the items not yet counted in earlier rows, capped at column.
                    // With 5 items and 3 columns, row 0 gets 3 and row 1 gets 2.
                    dimensions[r] = new Dimension(r, items - dimensions.Sum(dim => dim.Columns) > column ? column : items - dimensions.Sum(dim => dim.Columns));
                    Rectangle rect;
                    // The first band also includes the top margin, so it is one margin taller than
                    // later bands.
                    if (r == 0)
                    {
                        rect = new Rectangle(Location, new Size(dimensions[r].Columns * (CellWidth + CellMargin.Horizontal) + CellMargin.Horizontal, CellHeight + 2 * CellMargin.Vertical));
                    }
                    else
                    {
                        // Later bands start at the bottom of the previous band, which sits at
                        // rects[rects.Length - 2] because rects was just grown by one.
                        rect = new Rectangle(new Point(Location.X, rects[rects.Length - 2].Bottom), new Size(dimensions[r].Columns * (CellWidth + CellMargin.Horizontal) + CellMargin.Horizontal, CellHeight + CellMargin.Vertical));
                    }
                    for (int c = 0; c < dimensions[r].Columns; c++)
                    {
                        bool firstcolumn = (c != 0 ? false : true);
                        int x = 0, y = 0;
                        if (firstcolumn)
                        {
                            x = Location.X + CellMargin.Horizontal;
                        }
                        else
                        {
                            // With CellBounds cleared first, this indexes the first row's cells,
                            // so every row reuses the first row's column positions.
                            x = CellBounds[c - 1].Right + CellMargin.Horizontal;
                        }
                        if (r == 0)
                        {
                            y = Location.Y + CellMargin.Vertical;
                        }
                        else
                        {
                            // Rows after the first start at the previous band's bottom, with no
                            // extra vertical margin.
                            y = rects[rects.Length - 2].Bottom;
                        }
                        CellBounds.Add(new Rectangle(new Point(x, y), new Size(CellSize.Width, CellSize.Height)));
                    }
                    rects[rects.Length - 1] = rect;
                }
            }
            else if (Direction == DirectionFlag.Vertical)
            {
                // Mirrors the horizontal case along Y: as many cells as fit down tempSize.Height,
                // capped at items, and at least one. Height 250, CellHeight 100 and 5 items give 2
                // rows and 3 columns.
                row = Math.Max(1, items > (tempSize.Height / CellHeight) ? tempSize.Height / CellHeight : items);
                // Row is capped at items, so the floor is zero only when items is zero, which
                // yields one column; otherwise the column count is the ceiling.
                column = (int)Math.Floor((decimal)items / (decimal)row) == 0 ? 1 : (int)Math.Ceiling((decimal)items / (decimal)row);
                Size = new Size(column * (CellWidth + CellMargin.Horizontal) + CellMargin.Horizontal, row * (CellHeight + CellMargin.Vertical) + CellMargin.Vertical);
                for (int c = 0; c < column; c++)
                {
                    Array.Resize(ref dimensions, c + 1);
                    Array.Resize(ref rects, c + 1);
                    // Stores the cell count in Row and the column index in Columns. Each column
                    // takes the remaining items, capped at row.
                    dimensions[c] = new Dimension(items - dimensions.Sum(dim => dim.Row) > row ? row : items - dimensions.Sum(dim => dim.Row), c);
                    Rectangle rect;
                    if (c == 0)
                    {
                        rect = new Rectangle(Location, new Size(CellWidth + CellMargin.Horizontal + CellMargin.Horizontal, dimensions[c].Row * (CellHeight + CellMargin.Vertical) + CellMargin.Vertical));
                    }
                    else
                    {
                        rect = new Rectangle(new Point(rects[rects.Length - 2].Right, Location.Y), new Size(CellWidth + CellMargin.Horizontal, dimensions[c].Row * (CellHeight + CellMargin.Vertical) + CellMargin.Vertical));
                    }
                    for (int r = 0; r < dimensions[c].Row; r++)
                    {
                        bool firstrow = (r != 0 ? false : true);
                        int y = 0, x = 0;
                        if (firstrow)
                        {
                            y = Location.Y + CellMargin.Vertical;
                        }
                        else
                        {
                            // With CellBounds cleared first, this indexes the first column's
                            // cells, so every column reuses the first column's row positions.
                            y = CellBounds[r - 1].Bottom + CellMargin.Vertical;
                        }
                        if (c == 0)
                        {
                            x = Location.X + CellMargin.Horizontal;
                        }
                        else
                        {
                            // Columns after the first start at the previous band's right edge,
                            // with no extra horizontal margin.
                            x = rects[rects.Length - 2].Right;
                        }
                        CellBounds.Add(new Rectangle(new Point(x, y), new Size(CellSize.Width, CellSize.Height)));
                    }
                    rects[rects.Length - 1] = rect;
                }
            }
            // The band rectangles form DimensionGraphics, and the desktop copy starts untranslated
            // until the next parent Move.
            DimensionGraphics.AddRectangles(rects);
            DesktopGraphicsPath = (GraphicsPath)DimensionGraphics.Clone();
            Bounds = new Rectangle(Location, Size);
        }

        /// <summary>
        /// Places controls into the existing CellBounds without calling CreateDimensions or adding
        /// them to a parent. Cells beyond array's length, or null entries, throw inside the try and
        /// are skipped. Controls beyond CellBounds.Count are left unplaced, and their slots in the
        /// result stay null.
        /// </summary>
        public Control[] AddControls(Control[] array)
        {
            Control[] controls = new Control[array.Length];
            // controlcollection refers to the returned array, so it ends up holding just the
            // placed controls.
            controlcollection = controls;
            for (int i = 0; i < CellBounds.Count; i++)
            {
                try
                {
                    array[i].Location = CellBounds[i].Location;
                    array[i].Size = CellBounds[i].Size;
                    controls[i] = array[i];
                }
                catch (Exception)
                {

                }

            }
            control_count = controls.Length;
            return controls;
        }

        /// <summary>
        /// Lays out a grid sized to array.Length, places each control in its cell and adds the
        /// result to parent; controlcollection keeps the placed controls for the resize handler.
        /// Without a ClearDimensions beforehand, CellBounds would still hold the previous cells,
        /// and the new ones would be appended after them.
        /// </summary>
        public Control[] AutoAddControls(Control[] array, Control parent)
        {
            CreateDimensions(array.Length);
            Control[] controls = new Control[array.Length];
            for (int i = 0; i < CellBounds.Count; i++)
            {
                try
                {
                    array[i].Location = CellBounds[i].Location;
                    array[i].Size = CellBounds[i].Size;
                    controls[i] = array[i];

                }
                catch (Exception)
                {

                }
            }
            controlcollection = controls;
            control_count = controls.Length;
            parent.Controls.AddRange(controls);
            return controls;
        }

        /// <summary>
        /// Cast throws InvalidCastException if any placed control is not a T.
        /// </summary>
        public T[] AutoAddControls<T>(Control[] array, Control parent) => AutoAddControls(array, parent).Cast<T>().ToArray();
        
        /// <summary>
        /// Subscribes once per call, so calling it again adds another handler and the layout then
        /// runs that many times per resize.
        /// </summary>
        public void AutoSize(Control parent)
        {
            parent.Resize += new EventHandler((sender, e) =>
            {
                Console.WriteLine("RESIZE");
                // tempSize must be updated before the re-layout, because CreateDimensions reads it
                // to count cells per row or column. With nothing added yet, controlcollection is
                // empty and the layout yields one empty band and no cells.
                tempSize = parent.ClientSize;
                ClearDimensions();
                AutoAddControls(controlcollection, parent);
            });
        }

        /// <summary>
        /// Also empties the band path, but leaves DesktopGraphicsPath, Size and Bounds as they were
        /// until the next CreateDimensions.
        /// </summary>
        public void ClearDimensions()
        {
            dimensions = new Dimension[0];
            DimensionGraphics.Reset();
            CellBounds.Clear();
        }
    }

    //////////////////////////////////////////////////////////////////////////

    public class TableControlChange
    {
        /// <summary>
        /// Raised once, on a left click inside the marker. Its coordinates are the cell position
        /// from GetRowColPos, and its button is the state read from Control.MouseButtons at that
        /// moment, not the button carried by the mouse event.
        /// </summary>
        public event EventHandler<MouseEventArgs> Click;
        public Control Control { get => _control; set => _control = value; }
        public TableLayoutPanel Table { get => _table; set => _table = value; }
        /// <summary>
        /// Gap in pixels by which the marker starts left of the cell's control; it is 15 unless
        /// given.
        /// </summary>
        public int Padding { get => _padding;  }
        public int Row { get => _row; set => _row = value; }
        public int Column { get => _column; set => _column = value; }

        /// <summary>
        /// X is the column index and Y is the row index.
        /// </summary>
        public Point Column_Row { get => _column_row; set => _column_row = value; }
        public Point Location { get => _location; set => _location = value; }
        public Rectangle Bounds { get => _bounds;}

        private Control _control = null;
        private TableLayoutPanel _table = null;
        /// <summary>
        /// A value of -1 in _row or _column means no cell is marked, and table_Paint draws nothing
        /// then.
        /// </summary>
        private int _padding = 15, _row = -1, _column = -1;
        private Point _column_row = Point.Empty;
        private Point _location = Point.Empty;
        private Rectangle _bounds = Rectangle.Empty;

        public TableControlChange(TableLayoutPanel table, Point location)
        {
            Create(table, location, 15);
        }

        public TableControlChange(TableLayoutPanel table, Point location, int padding)
        {
            // Create reads _padding rather than its parameter, so the field must be set before the
            // call.
            _padding = padding;
            Create(table, location, padding);
        }

        private void Create(TableLayoutPanel table, Point location, int padding)
        {
            this._table = table;
            // Both lookups take screen coordinates, so location, given in table client
            // coordinates, is converted first.
            Point column_row = table.GetRowColIndex(_table.PointToScreen(location)).Value;
            Point rowcol_pos = table.GetRowColPos(_table.PointToScreen(location)).Value;

            _column_row = column_row;

            _column = column_row.X;
            _row = column_row.Y;

            _location = rowcol_pos;

            // The marked cell needs a control, because that control's location and height define
            // the marker's rectangle.
            Control c = table.GetControlFromPosition(_column, _row);

            // The X expression reduces to the control's X minus _padding, and Y reduces to the
            // control's Y; the width is the measured width of "O" in the marker font. A control at
            // (120, 40) with padding 15 gives a marker starting at (105, 40).
            _bounds = new Rectangle(new Point(_location.X + (c.Location.X - _location.X) - _padding, _location.Y + (c.Location.Y - _location.Y)), new Size(TextRenderer.MeasureText("O", new Font("Wingdings 3", _table.Font.Size + 2, FontStyle.Bold)).Width, c.Height));



            // Hooking Paint and MouseDown and then invalidating makes the marker appear on the
            // next repaint.
            this.Control = table.GetControlFromPosition(_column, _row);
            _table.Paint += table_Paint;
            _table.MouseDown += OnClick;
            table.Invalidate();
        }

        /// <summary>
        /// Acts only when a control was found. It invalidates so that the next paint, which runs
        /// after the handlers are removed, no longer shows the marker, and it resets Row and Column
        /// to the unmarked value.
        /// </summary>
        public void Clear()
        {
            if (_control != null)
            {
                _table.Invalidate();
                _bounds = Rectangle.Empty;
                Column = -1;
                Row = -1;
                _table.Paint -= table_Paint;
                _table.MouseDown -= OnClick;
            }

        }

        private void OnClick(object sender, MouseEventArgs e)
        {
            // e.Location is in table client coordinates, the same space as _bounds.
            if (_bounds.Contains(e.Location) && e.Button == MouseButtons.Left)
            {
                Click?.Invoke(this, new MouseEventArgs(System.Windows.Forms.Control.MouseButtons, 0, _location.X, _location.Y, 0));
                // Unhooks after the first hit, so each instance reports at most one click.
                Clear();
            }
        }

        private void table_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // The drawing rectangle is stretched by the control's top and bottom margins, so
                // the glyph centres on the control's full cell height. Any exception while
                // painting is caught and ignored.
                if (_bounds != Rectangle.Empty && _row > -1 && _column > -1) e.Graphics.DrawString("O", new Font("Wingdings 3", _table.Font.Size + 2, FontStyle.Bold), Brushes.CornflowerBlue, new Rectangle(_bounds.X, _bounds.Y - _control.Margin.Top, _bounds.Width, _bounds.Height + _control.Margin.Vertical), new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoClip});
            }
            catch (Exception)
            {

            }
        }
    }

    //////////////////////////////////////////////////////////////////////////
    
    public class TypingAssistant
    {
        /// <summary>
        /// Starts with an empty handler so Idled can be invoked without a null check.
        /// </summary>
        public event EventHandler Idled = (_, __) => { };

        private System.Threading.Timer waitingTimer;

        public TypingAssistant(int waitingMilliSeconds = 1000)
        {
            WaitingMilliSeconds = waitingMilliSeconds;
            // Created without a due time, the timer does not fire until TextChanged schedules it.
            // Its callback runs on a thread-pool thread, so Idled handlers that touch controls
            // have to marshal back to the UI thread.
            waitingTimer = new System.Threading.Timer(_ => { Idled(this, EventArgs.Empty); });
        }

        public int WaitingMilliSeconds { get; set; }
        
        public virtual void TextChanged()
        {
            // Each call pushes the single firing WaitingMilliSeconds further out and sets no
            // repeat, so Idled fires once, after the last call in a burst.
            waitingTimer.Change(WaitingMilliSeconds, System.Threading.Timeout.Infinite);
        }
    }
}

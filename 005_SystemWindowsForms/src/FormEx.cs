/*
 * Draws a borderless window's title bar, control buttons, border and resize margin itself, and
 * handles window messages so that moving, resizing, minimizing, maximizing and closing still work.
 * CreateTitlebar derives every layout rectangle from the size, grip size, border width, title bar
 * height and radius. OnPaint draws from those rectangles, and WndProc uses them for hover
 * tracking, resize hit-tests and dragging by the title bar. Geometry setters call CreateTitlebar
 * and then Invalidate, and OnLoad and OnSizeChanged rebuild the layout once the real size is
 * known. The buttons and the menu send WM_SYSCOMMAND to the form's own handle, and WndProc
 * intercepts it to switch WindowState, grip size and MaximumSize.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Security.Permissions;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    /// <summary>
    /// Stellt ein Fenster mit erweiterten Eigenschaften und Funktionen dar. Dieses bildet die Benutzeroberfläche einer Anwendung
    /// </summary>
    [Description("Stellt ein Fenster mit erweiterten Eigenschaften und Funktionen dar. Dieses bildet die Benutzeroberfläche einer Anwendung")]
    public class FormEx : Form
    {
        /// <summary>
        /// Colour used both as TransparencyKey and to fill the margin outside the border. With red
        /// (255,0,0), adding 1 to blue gives (255,0,1). Because this is not pure red, the close
        /// button's Color.Red fill is not treated as transparent.
        /// </summary>
        private readonly Color transparencykey = Color.FromArgb(Color.Red.R, Color.Red.G, Color.Red.B + 1);
        /// <summary>
        /// Button background colours. Minimize and maximize start as Empty and are overwritten by
        /// the BorderColor and TitlebarBackColor setters. OnPaint brightens each by 120 while its
        /// hover flag is set.
        /// </summary>
        private Color minimizeboxbackcolor = Color.Empty;
        private Color maximizeboxbackcolor = Color.Empty;
        private Color closeboxbackcolor = Color.Red;

        /// <summary>
        /// Hover flags written by RefreshButtonHover from WndProc on mouse move and leave messages,
        /// and read by OnPaint to pick the brightened colour.
        /// </summary>
        private bool hovermax;
        private bool hovermin;
        private bool hoverclose;

        /// <summary>
        /// Form rectangle inset by the grip size on every side; borderbounds copies it and is the
        /// outline the border is drawn along.
        /// </summary>
        public Rectangle gripbounds = Rectangle.Empty;
        public Rectangle borderbounds = Rectangle.Empty;
        /// <summary>
        /// Title bar layout in client coordinates, set by CreateTitlebar. A hidden title bar or a
        /// disabled button leaves Rectangle.Empty, which contains no point, so the click and hit
        /// tests against it never match.
        /// </summary>
        private Rectangle sysmenubounds = Rectangle.Empty;
        private Rectangle titlebarbounds = Rectangle.Empty;
        private Rectangle iconbounds = Rectangle.Empty;
        private Rectangle titletextbounds = Rectangle.Empty;
        private Rectangle minimizebounds = Rectangle.Empty;
        private Rectangle maximizebounds = Rectangle.Empty;
        private Rectangle closebounds = Rectangle.Empty;

        /// <summary>
        /// Form bounds in desktop coordinates, refreshed by CreateTitlebar and OnLocationChanged.
        /// </summary>
        [Browsable(false)]
        [ToolboxItem(false)]
        public Rectangle RegionBounds { get => _regionbounds; set => _regionbounds = value; }

        /// <summary>
        /// Client area minus the rounded border shape, painted in the transparency key by OnPaint.
        /// The constructor may leave it null (the form's Region), so OnPaint checks for null.
        /// </summary>
        private Region gripregion = new Region();
        /// <summary>
        /// Grip size and MaximumSize captured in OnLoad. Maximizing sets both to other values, and
        /// the restore branch in WndProc puts these back.
        /// </summary>
        private Size prevmaxsize = Size.Empty;
        private int prevgripsize = 0;

        private Rectangle _regionbounds = Rectangle.Empty;
        private DesktopAnchor _desktopanchor = DesktopAnchor.None;
        private bool _moveable = true;
        private bool _resizable = true;
        private bool _closebox = true;
        private bool _maximizebox = true;
        private bool _minimizebox = true;
        private bool _systemmenu = true;
        private Color _titlebarforecolor = SystemColors.ControlText;
        private int _titlebarheight = SystemInformation.CaptionHeight;
        private bool _titlebar = true;
        private StringAlignment _textalign = StringAlignment.Near;
        private Color _bordercolor = SystemColors.ActiveBorder;
        private Color _titlebarbackcolor = Color.Empty;
        private int _borderwidth = 2;
        private int _gripsize = 7;
        private int _radius = 0;
        private RectangleCorners _roundedcorners = RectangleCorners.None;

        /// <summary>
        /// Entries of the system menu, created in InitializeComponent.
        /// </summary>
        private ToolStripMenuItem minimieren;
        private ToolStripMenuItem maximieren;
        private ToolStripSeparator seperator;
        private ToolStripMenuItem schließen;
        private IContainer components = null;

        #region Constructor

        /// <summary>
        /// InitializeComponent runs first because it creates SysContextMenu and sets
        /// FormBorderStyle to None. The transparency key is applied here, but layout waits for
        /// OnLoad, when the size is final.
        /// </summary>
        public FormEx()
        {
            InitializeComponent();
            Extentions.DoubleBuffer(this, true);
            TransparencyKey = transparencykey;
            gripregion = this.Region;
            closeboxbackcolor = Color.Red;
        }

        #endregion

        /// <summary>
        /// Gives child controls room inside the border and title bar, but only in the designer. pad
        /// is half the border width rounded up. With border 2, grip 7, radius 0 and title bar 23:
        /// left = 7+2+1 = 10, top = 7+2+1+23 = 33, and right = 2+7+1 = 10, since Width minus
        /// borderbounds.Right equals the grip size.
        /// </summary>
        private void SetPadding()
        {
            var pad = _borderwidth % 2 == 0 ? _borderwidth / 2 : _borderwidth / 2 + 1;
            if (this.DesignMode)
            {
                Padding = new Padding(borderbounds.Left + _borderwidth + pad + _radius / 2, borderbounds.Top + _borderwidth + pad + _radius / 2 + (_titlebar ? _titlebarheight : 0), _borderwidth + (Width - borderbounds.Right) + pad + _radius / 2, _borderwidth + (Height - borderbounds.Bottom) + pad + _radius / 2);
            }
        }

        /// <summary>
        /// Repaints the button area in either branch, so the hover highlight follows the mouse on
        /// every move or leave message, then reports whether the point lies on the button. Empty
        /// bounds give false.
        /// </summary>
        private void RefreshButtonHover(Rectangle bounds, Point location, out bool hover) //Invalidates
        {
            if (Visible && bounds.Contains(location))
            {
                Invalidate(bounds);
            }
            else
            {
                this.Invalidate(bounds);
            }
            hover = bounds.Contains(location);
        }

        /// <summary>
        /// Überschreibt die angegebenen Desktop-Koordinaten und heftet das Form an die entsprechende Bildschirmseite an.<br />
        /// Optional kann auch die ID des Bildschirms angegebene werden, an die das Form angeheftet werden soll.<br />
        /// Des Weiteren kann ein Korrekturwert angegeben werden, der das Form um den angegeben Wert in Pixeln absetzt.
        /// </summary>
        [Description("Überschreibt die angegebenen Desktop-Koordinaten und heftet das Form an die entsprechende Bildschirmseite an.\nOptional kann auch die ID des Bildschirms angegebene werden, an die das Form angeheftet werden soll.\nDes Weiteren kann ein Korrekturwert angegeben werden, der das Form um den angegeben Wert in Pixeln absetzt.")]
        [DefaultValue(typeof(DesktopAnchor), "None")]
        public DesktopAnchor DesktopAnchor
        {
            // Outside the designer, the anchoring is applied as soon as the value is set, using
            // the current grip size as an argument.
            get => _desktopanchor; set
            {
                _desktopanchor = value;
                if (!DesignMode) Extensions.DesktopAnchor(this, _desktopanchor, _gripsize);
            }
        }

        /// <summary>
        /// Lässt zu, oder verhindert, dass das Fenster trotz Titelleiste mit der Maus bewegt werden darf
        /// </summary>
        [DefaultValue(true)]
        [Description("Lässt zu, oder verhindert, dass das Fenster trotz Titelleiste mit der Maus bewegt werden darf")]
        public bool Moveable { get => _moveable; set => _moveable = value; }

        /// <summary>
        /// Lässt zu, oder verhindert, dass das Fenster trotz Rahmen mit der Maus vergrößert werden darf
        /// </summary>
        [DefaultValue(true)]
        [Description("Lässt zu, oder verhindert, dass das Fenster trotz Rahmen mit der Maus vergrößert werden darf")]
        public bool Resizable { get => _resizable; set => _resizable = value; }

        #region Titelleiste

        /// <summary>
        /// Stellt die Schließenschaltfläche in der Titelleiste dar, sofern diese aktiviert ist
        /// </summary>
        [DefaultValue(true)]
        [Description("Stellt die Schließenschaltfläche in der Titelleiste dar, sofern diese aktiviert ist")]
        public bool CloseBox
        {
            // This setter and the other geometry setters rebuild the layout before repainting. The
            // new button bounds and text width only exist after CreateTitlebar.
            get => _closebox; set
            {
                _closebox = value;
                CreateTitlebar();
                Invalidate();
            }
        }

        /// <summary>
        /// Stellt die Maximierenschaltfläche in der Titelleiste dar, sofern diese aktiviert ist
        /// </summary>
        [DefaultValue(true)]
        [Description("Stellt die Maximierenschaltfläche in der Titelleiste dar, sofern diese aktiviert ist")]
        public bool MaximizeBox
        {
            get => _maximizebox; set
            {
                _maximizebox = value;
                CreateTitlebar();
                Invalidate();
            }
        }

        /// <summary>
        /// Stellt die Minimierenschaltfläche in der Titelleiste dar, sofern diese aktiviert ist
        /// </summary>
        [DefaultValue(true)]
        [Description("Stellt die Minimierenschaltfläche in der Titelleiste dar, sofern diese aktiviert ist")]
        public bool MinimizeBox
        {
            get => _minimizebox; set
            {
                _minimizebox = value;
                CreateTitlebar();
                Invalidate();
            }
        }

        /// <summary>
        /// Created in InitializeComponent and opened under the system menu square when it is
        /// clicked. Its built-in entries carry lower-case names.
        /// </summary>
        public ContextMenuStrip SysContextMenu;

        /// <summary>
        /// Soll das Systemmenü beim Klick in der linekn oberen Ecke angezeigt werden
        /// </summary>
        [DefaultValue(true)]
        [Description("Soll das Systemmenü beim Klick in der linekn oberen Ecke angezeigt werden")]
        public bool SystemMenu { get => _systemmenu; set => _systemmenu = value; }

        /// <summary>
        /// Appends after the built-in close entry.
        /// </summary>
        public void AddSysMenuItem(ToolStripItem item)
        {
            SysContextMenu.Items.Add(item);
        }

        /// <summary>
        /// The optional name is the key that RemoveSysMenuItem later matches.
        /// </summary>
        public void AddSysMenuItem(string text, Image image, EventHandler eHandle, string name = "")
        {
            SysContextMenu.Items.Add(new ToolStripMenuItem(text, image, eHandle) { Name = name });
        }

        public void InsertSysMenuItem(int index, ToolStripItem item)
        {
            SysContextMenu.Items.Insert(index, item);
        }

        public void InsertSysMenuItem(int index, string text, Image image, EventHandler eHandle, string name = "")
        {
            SysContextMenu.Items.Insert(index, new ToolStripMenuItem(text, image, eHandle) { Name = name });
        }

        /// <summary>
        /// For each flag set in the value, removes the item whose key equals the lower-case flag
        /// name. Flags that match no item are passed over without error.
        /// </summary>
        public void RemoveSysMenuItem(SystemContextMenuEntry item)
        {
            item.GetFlags().ToList().ForEach(flag => SysContextMenu.Items.RemoveByKey(flag.ToString().ToLower()));
        }

        /// <summary>
        /// Bestimmt den Text der in der Titelleiste dargestellt werden soll
        /// </summary>
        [Description("Bestimmt den Text der in der Titelleiste dargestellt werden soll")]
        public override string Text { get => base.Text; set { base.Text = value; Invalidate(); } }

        /// <summary>
        /// Legt die Schriftfarbe des Textes und der Symbole in der Titelleiste fest
        /// </summary>
        [DefaultValue(typeof(Color), "ControlText")]
        [Description("Legt die Schriftfarbe des Textes und der Symbole in der Titelleiste fest")]
        public virtual Color TitlebarForeColor { get { return _titlebarforecolor; } set { _titlebarforecolor = value; Invalidate(); } }

        /// <summary>
        /// Legt die Höhe der Titelleiste fest
        /// </summary>
        [DefaultValue(23)]
        [Description("Legt die Höhe der Titelleiste fest")]
        public int TitlebarHeight
        {
            // The default comes from the system caption height, so the real initial value follows
            // the system setting.
            get { return _titlebarheight; }
            set
            {
                _titlebarheight = value;
                CreateTitlebar();
                Invalidate();
            }
        }

        /// <summary>
        /// Bestimmt, ob die Titelleiste angezeigt werden soll
        /// </summary>
        [DefaultValue(true)]
        [Description("Bestimmt, ob die Titelleiste angezeigt werden soll")]
        public bool Titlebar
        {
            get { return _titlebar; }
            set
            {
                _titlebar = value;
                CreateTitlebar();
                Invalidate();
            }
        }

        /// <summary>
        /// Legt fest, ob der Titelleistentext links- mittig, oder rechtsbündig dargestellt werden soll
        /// </summary>
        [DefaultValue(typeof(StringAlignment), "Near")]
        [Description("Legt fest, ob der Titelleistentext links- mittig, oder rechtsbündig dargestellt werden soll")]
        public StringAlignment TextAlign { get { return _textalign; } set { _textalign = value; Invalidate(titletextbounds); } }

        #endregion

        /// <summary>
        /// Bestimmt die Farbe des Rahmens
        /// </summary>
        [DefaultValue(typeof(Color), "ActiveBorder")]
        [Description("Bestimmt die Farbe des Rahmens")]
        public Color BorderColor
        {
            // Gives the minimize and maximize buttons the border colour. The menu is recoloured
            // from the title bar colour, so whichever of this setter and TitlebarBackColor runs
            // last decides the button colours.
            get { return _bordercolor; }
            set
            {
                _bordercolor = value;
                maximizeboxbackcolor = _bordercolor;
                minimizeboxbackcolor = _bordercolor;
                SysContextMenu.BackColor = _titlebarbackcolor;
                SysContextMenu.ForeColor = _titlebarbackcolor.GetReadableForeColor();
                Invalidate();
            }
        }

        /// <summary>
        /// Bestimmt eine alternative Farbe der Titelleiste. Andernfalls wird die Farbe des Rahmens genutzt
        /// </summary>
        [DefaultValue(typeof(Color), "Empty")]
        [Description("Bestimmt eine alternative Farbe der Titelleiste. Andernfalls wird die Farbe des Rahmens genutzt")]
        public Color TitlebarBackColor
        {
            // OnPaint falls back to the border colour for the bar when this is Empty. The minimize
            // and maximize buttons take this value directly, including Empty.
            get { return _titlebarbackcolor; }
            set
            {
                _titlebarbackcolor = value;
                maximizeboxbackcolor = _titlebarbackcolor;
                minimizeboxbackcolor = _titlebarbackcolor;
                SysContextMenu.BackColor = _titlebarbackcolor;
                SysContextMenu.ForeColor = _titlebarbackcolor.GetReadableForeColor();
                Invalidate();
            }
        }

        /// <summary>
        /// Bestimmt die Breite des Rahmens
        /// </summary>
        [DefaultValue(2)]
        [Description("Bestimmt die Breite des Rahmens")]
        public int BorderWidth
        {
            // The virtual hook runs after the layout has been rebuilt for the new width, so
            // overrides see current bounds, and before the repaint.
            get { return _borderwidth; }
            set
            {
                _borderwidth = value;
                CreateTitlebar();
                this.OnBorderWidthChanged(new EventArgs());
                Invalidate();
            }
        }

        /// <summary>
        /// Bestimmt die Breite des Vergrößerungsbereichs
        /// </summary>
        [DefaultValue(7)]
        [Description("Bestimmt die Breite des Vergrößerungsbereichs")]
        public int GripSize
        {
            get { return _gripsize; }
            // Maximizing and restoring write the backing field directly and bypass this setter.
            set { _gripsize = value; CreateTitlebar(); Invalidate(); }
        }

        /// <summary>
        /// Bestimmt den Radius des Rahmens. Wird nur dargestellt, wenn die Eigenschaft "RoundedCorners" auf einen anderen Wert als "None" eingestellt ist
        /// </summary>
        [DefaultValue(0)]
        [Description("Bestimmt den Radius des Rahmens. Wird nur dargestellt, wenn die Eigenschaft \"RoundedCorners\" auf einen anderen Wert als \"None\" eingestellt ist")]
        public int Radius { get { return _radius; } set { _radius = value; CreateTitlebar(); Invalidate(); } }

        /// <summary>
        /// Bestimmt welche Ecke(n) des Rahmens abgerundet werden sollen
        /// </summary>
        [DefaultValue(typeof(RectangleCorners), "None")]
        [Description("Bestimmt welche Ecke(n) des Rahmens abgerundet werden sollen")]
        public RectangleCorners RoundedCorners { get { return _roundedcorners; } set { _roundedcorners = value; CreateTitlebar(); Invalidate(); } }

        #region Methods

        /// <summary>
        /// Wird ausgeführt wenn die Eigenschaft BorderWidth geändert wurde
        /// </summary>
        public virtual void OnBorderWidthChanged(EventArgs e)
        {
        }

        /// <summary>
        /// Erstellt die Regionen für die Titelleiste
        /// </summary>
        private void CreateTitlebar()
        {
            // Example: 800x450 with grip 7 gives (7,7,786,436). With grip 0, as after maximizing,
            // the size shrinks by 1 so the right and bottom edges stay on the last pixel inside
            // the client area.
            gripbounds = new Rectangle(_gripsize, _gripsize, Width - (_gripsize == 0 ? 1 : 2 * _gripsize), Height - (_gripsize == 0 ? 1 : 2 * _gripsize));
            borderbounds = new Rectangle(new Point(gripbounds.Left, gripbounds.Top), gripbounds.Size);
            // Everything outside the rounded border, including the cut-off corners, becomes the
            // region that OnPaint makes transparent.
            gripregion = new Region(ClientRectangle);            
            gripregion.Exclude(borderbounds.ToRoundedRectangle(_radius, _roundedcorners));
            // pad is half the border width rounded up and pad2 is half rounded down minus 1. Width
            // 2 gives 1 and 0, width 3 gives 2 and 0, and width 5 gives 3 and 1.
            var pad = _borderwidth % 2 == 0 ? _borderwidth / 2 : _borderwidth / 2 + 1;
            var pad2 = (_borderwidth % 2 == 0 ? _borderwidth / 2 - 1 : _borderwidth / 2 - 1);
            // Height 23 gives buttons 34 pixels wide; the fraction is truncated.
            var buttonwidth = (int)(_titlebarheight * 1.5);
            if (_titlebar)
            {
                titlebarbounds = new Rectangle(new Point(borderbounds.X, borderbounds.Y + pad), new Size(borderbounds.Width - pad2, _titlebarheight));
                // Square of title bar height at the bar's left end; clicking in it opens
                // SysContextMenu.
                if (_systemmenu) sysmenubounds = _systemmenu ? new Rectangle(titlebarbounds.Location, new Size(_titlebarheight, _titlebarheight)) : Rectangle.Empty;
                // Inset by a sixth of the bar height. Height 23 gives an offset of 3 and a 17x17
                // icon.
                iconbounds = ShowIcon ? new Rectangle(titlebarbounds.X + _titlebarheight / 6, titlebarbounds.Y + _titlebarheight / 6, _titlebarheight - _titlebarheight / 6 * 2, _titlebarheight - _titlebarheight / 6 * 2) : Rectangle.Empty;
                // Buttons are placed right to left: close, then maximize, then minimize. A
                // disabled button has width 0, so the next one moves right. With bar right edge R
                // and width 34 they start at R-34, R-68 and R-102.
                closebounds = ControlBox && CloseBox ? new Rectangle(titlebarbounds.Right - buttonwidth, titlebarbounds.Y, buttonwidth, _titlebarheight) : Rectangle.Empty;
                maximizebounds = ControlBox && MaximizeBox ? new Rectangle(titlebarbounds.Right - closebounds.Width - buttonwidth, titlebarbounds.Y, buttonwidth, _titlebarheight) : Rectangle.Empty;
                minimizebounds = ControlBox && MinimizeBox ? new Rectangle(titlebarbounds.Right - closebounds.Width - maximizebounds.Width - buttonwidth, titlebarbounds.Y, buttonwidth, _titlebarheight) : Rectangle.Empty;
                // Text begins after the icon plus a fifth of the bar height and the border width.
                // Its width leaves out the icon, all three buttons and the bar's left offset.
                titletextbounds = new Rectangle(titlebarbounds.X + (iconbounds != Rectangle.Empty ? iconbounds.Width + _titlebarheight / 5 : 0) + _borderwidth, titlebarbounds.Y, titlebarbounds.Width - iconbounds.Width - closebounds.Width - maximizebounds.Width - minimizebounds.Width - titlebarbounds.Left, _titlebarheight);
            }
            else
            {
                titlebarbounds = Rectangle.Empty;
                sysmenubounds = Rectangle.Empty;
                iconbounds = Rectangle.Empty;
                minimizebounds = Rectangle.Empty;
                maximizebounds = Rectangle.Empty;
                closebounds = Rectangle.Empty;
                titletextbounds = Rectangle.Empty;
            }
            _regionbounds = new Rectangle(DesktopLocation, new Size(Width, Height));
            // Has an effect only in the designer.
            SetPadding();
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            // Keeps RegionBounds current on moves, which do not pass through CreateTitlebar.
            _regionbounds = new Rectangle(DesktopLocation, new Size(Width, Height));
            base.OnLocationChanged(e);
        }

        #endregion

        #region KontextMenu Event

        /// <summary>
        /// Sends WM_SYSCOMMAND to this window so the menu goes through the same WndProc branch as
        /// the title bar button.
        /// </summary>
        private void minimierenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Win32API.SendMessage(Handle, 0x0112, (IntPtr)0xF020, IntPtr.Zero);
        }

        private void maximierenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Win32API.SendMessage(Handle, 0x0112, (IntPtr)0xF030, IntPtr.Zero);
        }

        private void schließenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // WndProc closes the form when WParam is exactly 15; the close button sends the same
            // value.
            Win32API.SendMessage(Handle, 0x0112, (IntPtr)0xF, IntPtr.Zero);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Captures grip size and maximum size before any maximize can change them, then builds the
        /// layout with the loaded size.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            prevgripsize = _gripsize;
            prevmaxsize = MaximumSize;
            CreateTitlebar();
            base.OnLoad(e);
        }

        /// <summary>
        /// Stellt alle angelegten Schaltflächen und den Rahmen dar
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Order matters: title bar, text, icon and buttons come first. Then the transparent
            // margin, and the border last over their edges.
            base.OnPaint(e);
            if (_titlebar)
            {
                // Only the top-left and top-right flags of RoundedCorners are passed on, so the
                // bar's bottom edge stays square.
                using (var brush = new SolidBrush(_titlebarbackcolor == Color.Empty ? _bordercolor : _titlebarbackcolor))
                    e.Graphics.FillPath(brush, titlebarbounds.ToRoundedRectangle(_radius, (_roundedcorners.GetFlags().Contains(RectangleCorners.TopLeft) ? RectangleCorners.TopLeft : RectangleCorners.None) | (_roundedcorners.GetFlags().Contains(RectangleCorners.TopRight) ? RectangleCorners.TopRight : RectangleCorners.None)));
                // The text is padded with three spaces on each side, and MeasureTrailingSpaces
                // makes that padding count for Far alignment too. Bars with the icon shown get a
                // leading separator. If a button is shown, a trailing separator is drawn, moved 8
                // pixels left when only the close button is present.
                if (Text != string.Empty)
                using (var brush = new SolidBrush(_titlebarforecolor))
                {
                    if (ShowIcon) using (var format = new StringFormat() { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center }) e.Graphics.DrawString("|", Font, brush, titletextbounds, format);
                    using (var format = new StringFormat() { Alignment = _textalign, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.MeasureTrailingSpaces })
                        e.Graphics.DrawString("   " + Text + "   ", Font, brush, titletextbounds, format);
                    if (ControlBox && (_closebox || MaximizeBox || MinimizeBox)) using (var format = new StringFormat() { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.MeasureTrailingSpaces }) e.Graphics.DrawString("| ", Font, brush, !(_minimizebox || _maximizebox) ? new Rectangle(titletextbounds.Location, new Size(titletextbounds.Width - 8, titletextbounds.Height)) : titletextbounds, format);
                }
                // With ShowIcon off, iconbounds is Empty and the image is drawn into an empty
                // rectangle.
                if (Icon != null) using (var icon = Icon.ToBitmap()) e.Graphics.DrawImage(icon, iconbounds);
                if (CloseBox)
                {
                    // Rounded only at the top-right corner, and only when that corner is rounded,
                    // so it follows the bar's outline. Hovering brightens it by 120.
                    using (var brush = new SolidBrush(hoverclose ? closeboxbackcolor.AddBirghtness(120) : closeboxbackcolor))
                        e.Graphics.FillPath(brush, closebounds.ToRoundedRectangle(_radius, _roundedcorners.GetFlags().Contains(RectangleCorners.TopRight) ? RectangleCorners.TopRight : RectangleCorners.None)); //close
                    // Above a scaling factor of 1 the glyph is centred in the button; otherwise it
                    // is shifted 2 pixels up.
                    var glyphbounds = Win32API.GetScalingFactor(System.Windows.Forms.Screen.FromHandle(Handle)) > 1M ? closebounds : new Rectangle(closebounds.X, closebounds.Y - 2, closebounds.Width, closebounds.Height);
                    using (var font = new Font("WebDings", Font.Size))
                    using (var format = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.None, FormatFlags = StringFormatFlags.NoFontFallback | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip })
                        e.Graphics.DrawString("r", font, Brushes.White, glyphbounds, format);
                }
                if (MaximizeBox)
                {
                    using (var brush = new SolidBrush(hovermax ? maximizeboxbackcolor.AddBirghtness(120) : maximizeboxbackcolor))
                        e.Graphics.FillRectangle(brush, maximizebounds); //maximize
                    var glyphbounds = Win32API.GetScalingFactor(System.Windows.Forms.Screen.FromHandle(Handle)) > 1M ? maximizebounds : new Rectangle(maximizebounds.X, maximizebounds.Y - 2, maximizebounds.Width, maximizebounds.Height);
                    using (var font = new Font("WebDings", Font.Size))
                    using (var brush = new SolidBrush(_titlebarforecolor == _bordercolor ? Color.White : _titlebarforecolor))
                    using (var format = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                        e.Graphics.DrawString("1", font, brush, glyphbounds, format);
                }
                if (MinimizeBox)
                {
                    using (var brush = new SolidBrush(hovermin ? minimizeboxbackcolor.AddBirghtness(120) : minimizeboxbackcolor))
                        e.Graphics.FillRectangle(brush, minimizebounds); //minimize
                    var glyphbounds = Win32API.GetScalingFactor(System.Windows.Forms.Screen.FromHandle(Handle)) > 1M ? minimizebounds : new Rectangle(minimizebounds.X, minimizebounds.Y - 2, minimizebounds.Width, minimizebounds.Height);
                    using (var font = new Font("WebDings", Font.Size))
                    using (var brush = new SolidBrush(_titlebarforecolor == _bordercolor ? Color.White : _titlebarforecolor))
                    using (var format = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                        e.Graphics.DrawString("0", font, brush, glyphbounds, format);
                }
            }
            // The designer shows the margin in light grey; at run time it is painted in the
            // transparency key.
            if (gripregion != null) using (var brush = new SolidBrush(DesignMode ? Color.FromArgb(247, 247, 247) : transparencykey)) e.Graphics.FillRegion(brush, gripregion);
            using (var pen = new Pen(_bordercolor, _borderwidth) { Alignment = PenAlignment.Right })
                e.Graphics.DrawPath(pen, borderbounds.ToRoundedRectangle(_radius, _roundedcorners));
        }

        /// <summary>
        /// Update flushes pending paints first, then the layout is rebuilt for the new size and the
        /// whole form repainted. Maximize and restore reach CreateTitlebar through this method.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            Update();
            CreateTitlebar();
            Invalidate();
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Hit-tests the current cursor position rather than e.Location. Only left clicks act on
        /// the buttons. The maximize button sends restore when the window is not Normal, so it
        /// toggles. The system menu opens on any button, just below its square, recoloured each
        /// time.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (Visible && closebounds.Contains(PointToClient(Cursor.Position)) && e.Button == MouseButtons.Left) //schließeclick
            {
                Win32API.SendMessage(Handle, 0x0112, (IntPtr)0xF, IntPtr.Zero);
            }
            if (Visible && minimizebounds.Contains(PointToClient(Cursor.Position)) && e.Button == MouseButtons.Left) //minimiereclick
            {
                Win32API.SendMessage(Handle, 0x0112, (IntPtr)0xF020, IntPtr.Zero);
            }
            if (Visible && maximizebounds.Contains(PointToClient(Cursor.Position)) && e.Button == MouseButtons.Left) //maximiereclick
            {
                Win32API.SendMessage(Handle, 0x0112, WindowState == FormWindowState.Normal ? (IntPtr)0xF030 : (IntPtr)0xF120, IntPtr.Zero);
            }
            if (Visible && sysmenubounds.Contains(PointToClient(Cursor.Position)) && _systemmenu) //klick Systemmenü
            {
                SysContextMenu.BackColor = _titlebarbackcolor;
                SysContextMenu.ForeColor = _titlebarbackcolor.GetReadableForeColor();
                SysContextMenu.Show(PointToScreen(new Point(sysmenubounds.X, sysmenubounds.Bottom)));
            }
        }

        /// <summary>
        /// Mouse move, non-client move and both leave messages refresh the three hover flags, then
        /// pass on to default handling and return early.
        /// </summary>
        protected override void WndProc(ref Message m) //WindowsProcedure
        {
            #region Container Buttons

            if (m.Msg == 0x0200 || m.Msg == 0xA0)
            {
                RefreshButtonHover(minimizebounds, PointToClient(Cursor.Position), out hovermin);
                RefreshButtonHover(maximizebounds, PointToClient(Cursor.Position), out hovermax);
                RefreshButtonHover(closebounds, PointToClient(Cursor.Position), out hoverclose);
                base.WndProc(ref m);
                return;
            }
            else if (m.Msg == 0x2a3 || m.Msg == 0x2a2)
            {
                RefreshButtonHover(minimizebounds, PointToClient(Cursor.Position), out hovermin);
                RefreshButtonHover(maximizebounds, PointToClient(Cursor.Position), out hovermax);
                RefreshButtonHover(closebounds, PointToClient(Cursor.Position), out hoverclose);
                base.WndProc(ref m);
                return;
            }
            else if (m.Msg == 0x0112) // Render size of form
            {
                if (((int)m.WParam & 0xFFF0) == 0xF120)//RESTORE
                {
                    // Puts back the values saved in OnLoad. The grip size is set before
                    // WindowState changes, so the OnSizeChanged this triggers builds the layout
                    // with it.
                    _gripsize = prevgripsize;
                    MaximumSize = prevmaxsize;
                    WindowState = FormWindowState.Normal;
                    m.Result = IntPtr.Zero;
                    return;
                }
                else if (((int)m.WParam & 0xFFF0) == 0xF030)//MAXIMIZE
                {
                    // Grip 0 collapses every resize strip. MaximumSize caps the maximized window
                    // at the working area of the form's screen.
                    _gripsize = 0;
                    MaximumSize = Screen.GetWorkingArea(this).Size;
                    WindowState = FormWindowState.Maximized;
                    m.Result = IntPtr.Zero;
                    return;
                }
                else if (((int)m.WParam & 0xFFF0) == 0xF020)//MINIMIZE
                {
                    WindowState = FormWindowState.Minimized;
                    m.Result = IntPtr.Zero;
                    return;
                }
                else if ((int)m.WParam == 15) //schließen
                {
                    Close();
                    m.Result = IntPtr.Zero;
                    return;
                }
            }

            #endregion

            #region Resizable

            // Resize hit-testing. The eight rectangles map the Win32 border hit-test codes to
            // strips of grip-size width around the form's edge. They do not overlap, so at most
            // one matches. Example: width 800, grip 7 puts the right strip at x 793 to 799. With
            // grip 0 or Resizable off, nothing matches.
            var gripsize = _gripsize;
            var handled = false;
            if (m.Msg == 0x0084 || m.Msg == 0x0200)
            {
                var s = Size;
                // For WM_NCHITTEST the lParam holds screen coordinates in its low and high words.
                // Point(int) splits them before they are converted to client coordinates. The
                // cast keeps the low 32 bits, as a 64-bit lParam holds them zero-extended.
                var p = new Point(unchecked((int)m.LParam.ToInt64()));
                var client = PointToClient(p);
                var hitTestValues = new System.Collections.Generic.Dictionary<uint, Rectangle>
                {
                { 0x10, new Rectangle(0, s.Height - gripsize, gripsize, gripsize) },
                { 0x0F, new Rectangle(gripsize, s.Height - gripsize, s.Width - 2 * gripsize, gripsize) },
                { 0x11, new Rectangle(s.Width - gripsize, s.Height - gripsize, gripsize, gripsize) },
                { 0x0B, new Rectangle(s.Width - gripsize, gripsize, gripsize, s.Height - 2 * gripsize)},
                { 0x0E, new Rectangle(s.Width - gripsize, 0, gripsize, gripsize) },
                { 0x0C, new Rectangle(gripsize, 0, s.Width - 2 * gripsize, gripsize) },
                { 0x0D, new Rectangle(0, 0, gripsize, gripsize) },
                { 0x0A, new Rectangle(0, gripsize, gripsize, s.Height - 2 * gripsize) }, };

                foreach (var hitTest in hitTestValues)
                {
                    if (hitTest.Value.Contains(client) && _resizable)
                    {
                        m.Result = (IntPtr)hitTest.Key;
                        handled = true;
                        break;
                    }
                }
            }

            #endregion

            #region Move Form on Title

            // Unhandled messages get default processing first. A WM_NCHITTEST on free title bar
            // area is then answered with 2 (HTCAPTION), so Windows drags the window. The icon and
            // the buttons keep the default result, so clicks on them reach OnMouseClick.
            if (!handled)
            {
                base.WndProc(ref m);
                if (m.Msg == 0x0084)
                {
                    var pos = PointToClient(Cursor.Position);
                    if (_moveable && titlebarbounds.Contains(pos) && !iconbounds.Contains(pos) && !closebounds.Contains(pos) && !maximizebounds.Contains(pos) && !minimizebounds.Contains(pos))
                    {
                        m.Result = (IntPtr)2;
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Disposes the container that owns SysContextMenu and its entries.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer

        /// <summary>
        /// Builds the system menu with lower-case item names, which RemoveSysMenuItem keys on, and
        /// wires each entry to its WM_SYSCOMMAND handler. FormBorderStyle None removes the native
        /// frame that the rest of this class replaces.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            SysContextMenu = new ContextMenuStrip(components);
            minimieren = new ToolStripMenuItem();
            maximieren = new ToolStripMenuItem();
            seperator = new ToolStripSeparator();
            schließen = new ToolStripMenuItem();
            SysContextMenu.SuspendLayout();
            SuspendLayout();
            //
            // SysContextMenu
            //
            SysContextMenu.BackColor = SystemColors.ButtonHighlight;
            SysContextMenu.ImageScalingSize = new Size(20, 20);
            SysContextMenu.Items.AddRange(new ToolStripItem[] { minimieren, maximieren, seperator, schließen });
            SysContextMenu.Name = "SysContextMenu";
            SysContextMenu.Size = new Size(157, 82);
            //
            // minimieren
            //
            minimieren.Name = "minimieren";
            minimieren.Size = new Size(156, 24);
            minimieren.Text = "Minimieren";
            minimieren.Click += new EventHandler(minimierenToolStripMenuItem_Click);
            //
            // maximieren
            //
            maximieren.Name = "maximieren";
            maximieren.Size = new Size(156, 24);
            maximieren.Text = "Maximieren";
            maximieren.Click += new EventHandler(maximierenToolStripMenuItem_Click);
            //
            // seperator
            //
            seperator.Name = "seperator";
            seperator.Size = new Size(153, 6);
            //
            // schließen
            //
            schließen.Name = "schließen";
            schließen.Size = new Size(156, 24);
            schließen.Text = "Schließen";
            schließen.Click += new EventHandler(schließenToolStripMenuItem_Click);
            //
            // FormEx
            //
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(3, 2, 3, 2);
            Name = "FormEx";
            Text = "FormEx";
            SysContextMenu.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}

/*
 * Shows a modal dialog with a message, an optional input control chosen by FeedBoxType (single- or
 * multi-line text, masked login text, a data grid or a list) and one to three buttons chosen by
 * FeedBoxButtons. Feed's static Show overloads build a FeedBox, run ShowDialog, and pack the
 * dialog result, the taken Value and the box itself into a FeedResult. A FeedBox is set up in a
 * fixed order: base layout and buttons first, then an optional FeedBoxDesigner that restyles
 * fonts, colours and sizes, then the input control for the type, which reads Source. The accepting
 * button (Right, or the lone centre button in OK mode) copies the control's content into Value
 * before the dialog closes.
 */
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms
{
    /// <summary>
    /// Bundles what a Show call returns: the DialogResult, the Value read from the input control
    /// (null unless an accepting button took one), and the FeedBox itself. ShowDialog hides a modal
    /// form on close rather than disposing it, so the box's controls stay readable and disposing it
    /// falls to the caller.
    /// </summary>
    public struct FeedResult
    {
        public DialogResult Result { get; set; }
        public object Value { get; set; }
        public FormEx FeedBox { get; set; }
        public FeedResult(DialogResult result, object value, FormEx feedbox)
        {
            Value = value;
            Result = result;
            FeedBox = feedbox;
        }
    }

    /// <summary>
    /// Static entry points. Each synchronous overload builds one FeedBox, blocks in ShowDialog
    /// until a button sets DialogResult, and returns the result.
    /// </summary>
    public class Feed
    {
        /// <summary>
        /// Shared static flag. The two overloads without an explicit size set it to true before
        /// using it as the box's AutoSize, and nothing sets it back to false.
        /// </summary>
        private static bool autosize = false;

        //Show String
        public static FeedResult Show(string message, FeedBoxDesigner designer, FeedBoxButtons buttons = FeedBoxButtons.OK, FeedBoxType feedtype = FeedBoxType.Message, object source = null, string title = "")
        {
            autosize = true;
            // The object initializer runs after the constructor, so ShowIcon and AutoSize are set
            // after the designer has already applied its size and colours.
            FeedBox fd = new FeedBox(message, buttons, feedtype, designer, source, title) { ShowIcon = false,  AutoSize = autosize };
            return new FeedResult(fd.ShowDialog(), fd.Value, fd);
        }

        public static FeedResult Show(string message, FeedBoxButtons buttons = FeedBoxButtons.OK, FeedBoxType feedtype = FeedBoxType.Message, object source = null, string title = "")
        {
            autosize = true;
            FeedBox fd = new FeedBox(message, buttons, feedtype, source, title) { ShowIcon = false, AutoSize = autosize };
            return new FeedResult(fd.ShowDialog(), fd.Value, fd);
        }

        /// <summary>
        /// The size goes to the constructor, which sets it before the input control is added;
        /// AutoSize stays as InitializeComponent left it.
        /// </summary>
        public static FeedResult Show(string message, FeedBoxButtons buttons, FeedBoxType feedtype, Size size, object source = null, string title = "")
        {
            FeedBox fd = new FeedBox(message, buttons, feedtype, size, source, title) { ShowIcon = false };
            return new FeedResult(fd.ShowDialog(), fd.Value, fd);
        }

        /// <summary>
        /// Convenience form of the Size overload: width 400 and height 300 become new Size(400,
        /// 300).
        /// </summary>
        public static FeedResult Show(string message, FeedBoxButtons buttons, FeedBoxType feedtype, int width, int height, object source = null, string title = "")
        {
            FeedBox fd = new FeedBox(message, buttons, feedtype, new Size(width, height), source, title) { ShowIcon = false };
            return new FeedResult(fd.ShowDialog(), fd.Value, fd);
        }
        public static FeedResult Show(string message, FeedBoxButtons buttons, FeedBoxType feedtype, FeedBoxDesigner design, object source = null, string title = "")
        {
            FeedBox fd = new FeedBox(message, buttons, feedtype, design, source, title) { ShowIcon = false };
            return new FeedResult(fd.ShowDialog(), fd.Value, fd);
        }

        // Thread Methods 


        public static Threading.Tasks.Task<FeedResult> Show(string message, FeedBoxButtons buttons, FeedBoxType feedtype,
           FeedBoxDesigner design, object source = null, Action<FeedBox> method = null, string title = "")
        {
            // new Task<T> creates the task without starting it, so the caller must call Start or
            // RunSynchronously. The dialog is then built and shown on whichever thread runs the
            // task.
            Threading.Tasks.Task<FeedResult> result = new Threading.Tasks.Task<FeedResult>(() =>
            {
                FeedBox fd = new FeedBox(message, buttons, feedtype, design, source, title) { ShowIcon = false };
                // method gets the box before it opens; ShowDialog refuses a form already visible.
                method?.Invoke(fd);
                return new FeedResult(fd.ShowDialog(), fd.Value, fd);
            });
            return result;

        }
    }

    /// <summary>
    /// Modal form built on a four-column TableLayoutPanel: the message sits in row 0, the input
    /// control in row 1, and the buttons in row 2.
    /// </summary>
    public class FeedBox : FormEx
    {
        #region Variables, Properties

        /// <summary>
        /// Internal so FeedBoxDesigner can resize the buttons that remain in the panel.
        /// </summary>
        internal TableLayoutPanel tlpFeed;
        private Label lMessage;
        private AnimationButton abtnLeft;
        private AnimationButton abtnRight;
        private AnimationButton abtnCenter;
        /// <summary>
        /// Each assignment runs FeedTypeChange, which adds the matching input control to row 1 and
        /// rewrites the first two row styles.
        /// </summary>
        public FeedBoxType FeedType
        {
            get => _feedtype;
            set
            {
                _feedtype = value;
                FeedTypeChange();
                Invalidate();
            }
        }
        /// <summary>
        /// Each assignment runs ButtonsChange, which removes the unused buttons from the panel and
        /// relabels the rest.
        /// </summary>
        public FeedBoxButtons Buttons
        {
            get => _buttons;
            set
            {
                _buttons = value;
                ButtonsChange();
                Invalidate();
            }
        }
        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                lMessage.Text = _message;
                Invalidate();
            }
        }
        /// <summary>
        /// Shared by the TextBox and MultiLineTextBox types; FeedTypeChange switches Multiline and
        /// Dock for each of them.
        /// </summary>
        private TextBox TextBox { get; set; } = new TextBox() { Anchor = AnchorStyles.None, BorderStyle = BorderStyle.FixedSingle };
        /// <summary>
        /// Used only by the Login type; PasswordChar hides each typed character.
        /// </summary>
        private MaskedTextBox MaskedTextBox { get; set; } = new MaskedTextBox() { Anchor = AnchorStyles.None, BorderStyle = BorderStyle.FixedSingle, PasswordChar = '⬤' };
        /// <summary>
        /// Used by the DataSource type; its columns are generated from whatever Source is bound.
        /// </summary>
        private DataGridView GridView { get; set; } = new DataGridView() { AutoGenerateColumns = true, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BorderStyle = BorderStyle.None, };
        /// <summary>
        /// Used by both Selection and MultiSelection; only SelectionMode differs between them.
        /// </summary>
        private ListBox ListBox { get; set; } = new ListBox() { Anchor = AnchorStyles.None, BorderStyle = BorderStyle.None };
        /// <summary>
        /// Input data for the control. It presets text for the text and login types only when it is
        /// exactly a string, and is bound as DataSource for the grid and list types.
        /// </summary>
        public object Source { get; set; } = new object();
        /// <summary>
        /// Set only by TakeValue. It stays null if no accepting button ran or the type is Message.
        /// </summary>
        public object Value { get; set; } = null;
        #endregion
        #region Constructor
        private FeedBoxType _feedtype = FeedBoxType.Message;
        private FeedBoxButtons _buttons = FeedBoxButtons.OK;
        private string _message = string.Empty;
        /// <summary>
        /// Backing field of the BackColor override; its default matches the colour
        /// InitializeComponent assigns.
        /// </summary>
        private Color _backcolor = Color.FromArgb(30, 30, 30);
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Sets no FeedType, so FeedTypeChange never runs. The label then keeps a single row and
        /// row 1 stays empty.
        /// </summary>
        public FeedBox(string message, FeedBoxButtons buttons, string title = "")
        {
            DefaultConstructor(message, buttons, title);
        }

        public FeedBox(string message, FeedBoxButtons buttons, FeedBoxType feedtype, string title = "")
        {
            DefaultConstructor(message, buttons, title);
            FeedType = feedtype;
        }

        public FeedBox(string message, FeedBoxButtons buttons, FeedBoxType feedtype, object source, string title = "")
        {
            DefaultConstructor(message, buttons, title);
            // Set before FeedType, because the FeedType setter reads Source at once; swapping the
            // two lines would leave the input control unfilled.
            Source = source;
            FeedType = feedtype;
        }

        public FeedBox(string message, FeedBoxButtons buttons, FeedBoxType feedtype, Size size, object source, string title = "")
        {
            DefaultConstructor(message, buttons, title);
            Source = source;
            Size = size;
            FeedType = feedtype;
        }
        public FeedBox(string message, FeedBoxButtons buttons, FeedBoxType feedtype, FeedBoxDesigner designer, object source, string title = "")
        {
            DefaultConstructor(message, buttons, title);
            Source = source;
            // Assigning Parent applies the designer's styling immediately. It comes after
            // DefaultConstructor so its button colours replace the defaults, and before FeedType.
            // A null designer throws here.
            designer.Parent = this;
            FeedType = feedtype;
        }

        #region  Propertie Overrides
        /// <summary>
        /// Also forwarded to the grid's selected-cell text colour.
        /// </summary>
        public override Color TitlebarForeColor
        {
            get { return base.TitlebarForeColor; }
            set
            {
                base.TitlebarForeColor = value;
                GridView.DefaultCellStyle.SelectionForeColor = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Stores the colour in _backcolor and copies it to the grid's background and cell
        /// background. The base setter is not called, so the value lives only in this override.
        /// </summary>
        public override Color BackColor
        {
            get => _backcolor;
            set
            {
                _backcolor = value;
                GridView.BackgroundColor = _backcolor;
                GridView.DefaultCellStyle.BackColor = _backcolor;
                Invalidate();
            }
        }
        #endregion

        /// <summary>
        /// Shared setup for every constructor. Buttons is assigned before the colouring loop, so
        /// only buttons still in tlpFeed get BackColor and BorderColor; in OK mode that is just the
        /// centre button.
        /// </summary>
        private void DefaultConstructor(string message, FeedBoxButtons buttons, string title)
        {
            InitializeComponent();
            Text = title;
            Message = message;
            Buttons = buttons;
            tlpFeed.Controls.OfType<AnimationButton>().ToList().ForEach(abtn => { abtn.BackColor = BackColor; abtn.AnimateColor = BorderColor; });
            GridView.DefaultCellStyle.SelectionBackColor = BorderColor;
            GridView.DefaultCellStyle.SelectionForeColor = TitlebarForeColor;
        }
        #endregion

        /// <summary>
        /// The columns are four equal quarters. InitializeComponent puts Left in column 0, Center
        /// across columns 1–2 and Right in column 3. OK keeps only Center, over the middle half.
        /// YesNo and OKCancel drop Center and give Left columns 0–1 and Right columns 2–3, each
        /// centred in its half by its None anchor. YesNoCancel keeps all three as laid out. Left
        /// always carries the declining label and Right the accepting one.
        /// </summary>
        private void ButtonsChange()
        {
            switch (_buttons)
            {
                case FeedBoxButtons.OK:
                    tlpFeed.Controls.Remove(abtnLeft);
                    tlpFeed.Controls.Remove(abtnRight);
                    abtnCenter.Text = "OK";
                    break;
                case FeedBoxButtons.YesNo:
                    tlpFeed.Controls.Remove(abtnCenter);
                    tlpFeed.SetColumnSpan(abtnLeft, 2);
                    tlpFeed.SetColumn(abtnRight, 2);
                    tlpFeed.SetColumnSpan(abtnRight, 2);
                    abtnLeft.Text = "Nein";
                    abtnRight.Text = "Ja";
                    break;
                case FeedBoxButtons.OKCancel:
                    tlpFeed.Controls.Remove(abtnCenter);
                    tlpFeed.SetColumnSpan(abtnLeft, 2);
                    tlpFeed.SetColumn(abtnRight, 2);
                    tlpFeed.SetColumnSpan(abtnRight, 2);
                    abtnLeft.Text = "Abbrechen";
                    abtnRight.Text = "OK";
                    break;
                case FeedBoxButtons.YesNoCancel:
                    abtnLeft.Text = "Nein";
                    abtnCenter.Text = "Abbrechen";
                    abtnRight.Text = "Ja";
                    break;
            }
        }   // Sets Design Depending on buttons

        /// <summary>
        /// Fills row 1 with the control for the type. It replaces RowStyles[0] and [1], which exist
        /// only because InitializeComponent added them, so it must run after that. Each text type
        /// then puts the caret after any preset text.
        /// </summary>
        private void FeedTypeChange()
        {
            lMessage.AutoSize = true;
            switch (_feedtype)
            {
                case FeedBoxType.Message:
                    // With no input control, the label spans rows 0 and 1.
                    tlpFeed.SetRowSpan(lMessage, 2);
                    break;
                case FeedBoxType.TextBox:
                    TextBox.Multiline = false;
                    TextBox.Dock = DockStyle.None;
                    // Exact type check: text is preset only when Source is a string, and any other
                    // Source leaves the box empty.
                    if (Source != null && Source.GetType().Equals(typeof(string)))
                        TextBox.Text = (string)Source;
                    tlpFeed.Controls.Add(this.TextBox, 0, 1);
                    // Equal halves for the message and the single-line box, which is pinned to the
                    // top of its half.
                    tlpFeed.RowStyles[0] = new RowStyle(SizeType.Percent, 50);
                    tlpFeed.RowStyles[1] = new RowStyle(SizeType.Percent, 50);
                    TextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    tlpFeed.SetColumnSpan(TextBox, 4);
                    TextBox.Select();
                    TextBox.SelectionStart = TextBox.TextLength;
                    TextBox.Focus();
                    break;
                case FeedBoxType.MultiLineTextBox:

                    TextBox.Multiline = true;
                    TextBox.Dock = DockStyle.Fill;
                    if (Source != null && Source.GetType().Equals(typeof(string)))
                        TextBox.Text = (string)Source;
                    tlpFeed.Controls.Add(TextBox, 0, 1);
                    // The message row shrinks to its text, and the multi-line box takes all the
                    // remaining height.
                    tlpFeed.RowStyles[0] = new RowStyle(SizeType.AutoSize);
                    tlpFeed.RowStyles[1] = new RowStyle(SizeType.Percent, 100);
                    tlpFeed.SetColumnSpan(TextBox, 4);
                    TextBox.Select();
                    TextBox.SelectionStart = TextBox.TextLength;
                    TextBox.Focus();
                    break;
                case FeedBoxType.DataSource:
                    // Unlike the list types, row 0 keeps the percent share here, and row 1, which
                    // holds the grid, is AutoSize.
                    tlpFeed.RowStyles[0] = new RowStyle(SizeType.Percent, 100);
                    tlpFeed.RowStyles[1] = new RowStyle(SizeType.AutoSize);
                    GridView.Dock = DockStyle.Fill;
                    // A null Source leaves the grid unbound and empty; any other value is passed
                    // to DataSource as it is.
                    if (Source != null)
                        GridView.DataSource = Source;
                    tlpFeed.Controls.Add(GridView, 0, 1);
                    tlpFeed.SetColumnSpan(GridView, 4);
                    GridView.Select();
                    GridView.Focus();
                    break;
                case FeedBoxType.Selection:
                    // At most one item can be selected, yet TakeValue still returns the
                    // SelectedItems collection rather than a single item.
                    ListBox.SelectionMode = SelectionMode.One;
                    ListBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                    if (Source != null)
                        ListBox.DataSource = Source;
                    tlpFeed.Controls.Add(this.ListBox, 0, 1);
                    tlpFeed.RowStyles[0] = new RowStyle(SizeType.AutoSize);
                    tlpFeed.RowStyles[1] = new RowStyle(SizeType.Percent, 100);
                    tlpFeed.SetColumnSpan(ListBox, 4);
                    ListBox.Select();
                    ListBox.Focus();
                    break;
                case FeedBoxType.MultiSelection:
                    // MultiExtended allows range selection with Shift and toggling with Ctrl.
                    ListBox.SelectionMode = SelectionMode.MultiExtended;
                    ListBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                    if (Source != null)
                        ListBox.DataSource = Source;
                    tlpFeed.Controls.Add(this.ListBox, 0, 1);
                    tlpFeed.RowStyles[0] = new RowStyle(SizeType.AutoSize);
                    tlpFeed.RowStyles[1] = new RowStyle(SizeType.Percent, 100);
                    tlpFeed.SetColumnSpan(ListBox, 4);
                    ListBox.Select();
                    ListBox.Focus();
                    break;
                case FeedBoxType.Login:
                    MaskedTextBox.Multiline = false;
                    MaskedTextBox.Dock = DockStyle.None;
                    if (Source != null && Source.GetType().Equals(typeof(string)))
                        MaskedTextBox.Text = (string)Source;
                    tlpFeed.Controls.Add(this.MaskedTextBox, 0, 1);
                    tlpFeed.RowStyles[0] = new RowStyle(SizeType.Percent, 50);
                    tlpFeed.RowStyles[1] = new RowStyle(SizeType.Percent, 50);
                    // Anchored to the top only, so the login box keeps its own width and sits
                    // centred across its four columns.
                    MaskedTextBox.Anchor = AnchorStyles.Top;
                    tlpFeed.SetColumnSpan(MaskedTextBox, 4);
                    MaskedTextBox.Select();
                    MaskedTextBox.SelectionStart = MaskedTextBox.TextLength;
                    MaskedTextBox.Focus();
                    break;
            }
        }



        #region ButtonClicks
        /// <summary>
        /// Right is the affirmative button in every mode: OK for OKCancel, Yes otherwise. It and
        /// the single OK button of OK mode fill Value; Left and Center otherwise leave Value as it
        /// was, null for a new dialog.
        /// </summary>
        private void abtnRight_Click(object sender, EventArgs e)
        {
            if (Buttons == FeedBoxButtons.OKCancel)
                DialogResult = DialogResult.OK;
            else
                DialogResult = DialogResult.Yes;
            // Setting DialogResult closes the modal form only after this handler returns, so Value
            // is filled by the time ShowDialog returns. Example: in OKCancel Login mode, typing
            // "abc" and pressing Right yields FeedResult(OK, "abc", box).
            TakeValue();
        }

        /// <summary>
        /// Copies the input control's content into Value: a string for the text and login types,
        /// the grid's SelectedRows for DataSource, and the list's SelectedItems for both list
        /// types. Message leaves Value unchanged.
        /// </summary>
        private void TakeValue()
        {
            switch (_feedtype)
            {
                case FeedBoxType.Message:
                    break;
                case FeedBoxType.TextBox:
                    Value = TextBox.Text;
                    break;
                case FeedBoxType.MultiLineTextBox:
                    Value = TextBox.Text;
                    break;
                case FeedBoxType.DataSource:
                    Value = GridView.SelectedRows;
                    break;
                case FeedBoxType.Selection:
                    Value = ListBox.SelectedItems;
                    break;
                case FeedBoxType.MultiSelection:
                    Value = ListBox.SelectedItems;
                    break;
                case FeedBoxType.Login:
                    Value = MaskedTextBox.Text;
                    break;
            }
        }

        /// <summary>
        /// Center means Cancel in YesNoCancel and OK otherwise. Only in OK mode, where it is the
        /// sole button, does it take the value.
        /// </summary>
        private void abtnCenter_Click(object sender, EventArgs e)
        {
            DialogResult = Buttons == FeedBoxButtons.YesNoCancel ? DialogResult.Cancel : DialogResult.OK;
            if (Buttons == FeedBoxButtons.OK) TakeValue();
        }
        /// <summary>
        /// Left declines: Cancel in OKCancel, No otherwise.
        /// </summary>
        private void abtnLeft_Click(object sender, EventArgs e)
        {
            DialogResult = Buttons == FeedBoxButtons.OKCancel ? DialogResult.Cancel : DialogResult.No;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the four-column, three-row panel that ButtonsChange and FeedTypeChange later
        /// rearrange. Four row styles are added for three rows: row 0 takes 100 percent, row 1 is
        /// AutoSize and row 2 is 50 pixels for the buttons. The form is top-most, centred on screen
        /// and auto-sized, has no minimise or maximise box, and is padded 31 pixels at the top.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlpFeed = new TableLayoutPanel();
            this.lMessage = new Label();
            this.abtnLeft = new AnimationButton();
            this.abtnRight = new AnimationButton();
            this.abtnCenter = new AnimationButton();
            this.tlpFeed.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpFeed
            // 
            this.tlpFeed.ColumnCount = 4;
            this.tlpFeed.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.tlpFeed.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.tlpFeed.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.tlpFeed.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.tlpFeed.Controls.Add(this.lMessage, 0, 0);
            this.tlpFeed.Controls.Add(this.abtnLeft, 0, 2);
            this.tlpFeed.Controls.Add(this.abtnRight, 3, 2);
            this.tlpFeed.Controls.Add(this.abtnCenter, 1, 2);
            this.tlpFeed.Dock = DockStyle.Fill;
            this.tlpFeed.Location = new Point(8, 31);
            this.tlpFeed.Name = "tlpFeed";
            this.tlpFeed.RowCount = 3;
            this.tlpFeed.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpFeed.RowStyles.Add(new RowStyle());
            this.tlpFeed.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
            this.tlpFeed.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tlpFeed.Size = new Size(383, 244);
            this.tlpFeed.TabIndex = 0;
            // 
            // lMessage
            // 
            this.tlpFeed.SetColumnSpan(this.lMessage, 4);
            this.lMessage.Dock = DockStyle.Fill;
            this.lMessage.Location = new Point(5, 5);
            this.lMessage.Margin = new Padding(5);
            this.lMessage.Name = "lMessage";
            this.lMessage.Size = new Size(373, 184);
            this.lMessage.TabIndex = 0;
            this.lMessage.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // abtnLeft
            // 
            this.abtnLeft.Anchor = AnchorStyles.None;
            this.abtnLeft.Animation = true;
            this.abtnLeft.AnimationRegion = AnimationRgn.Full;
            this.abtnLeft.Image = null;
            this.abtnLeft.ImageAlign = AnchorStyles.Top;
            this.abtnLeft.Location = new Point(5, 201);
            this.abtnLeft.Name = "abtnLeft";
            this.abtnLeft.Size = new Size(85, 35);
            this.abtnLeft.TabIndex = 4;
            this.abtnLeft.TextAlign = ContentAlignment.MiddleCenter;
            this.abtnLeft.TextBoxAlign = AnchorStyles.Left;
            this.abtnLeft.Click += new EventHandler(this.abtnLeft_Click);
            // 
            // abtnRight
            // 
            this.abtnRight.Anchor = AnchorStyles.None;
            this.abtnRight.Animation = true;
            this.abtnRight.AnimationRegion = AnimationRgn.Full;
            this.abtnRight.Image = null;
            this.abtnRight.ImageAlign = AnchorStyles.Top;
            this.abtnRight.Location = new Point(291, 201);
            this.abtnRight.Name = "abtnRight";
            this.abtnRight.Size = new Size(85, 35);
            this.abtnRight.TabIndex = 5;
            this.abtnRight.TextAlign = ContentAlignment.MiddleCenter;
            this.abtnRight.TextBoxAlign = AnchorStyles.Left;
            this.abtnRight.Click += new EventHandler(this.abtnRight_Click);
            // 
            // abtnCenter
            // 
            this.abtnCenter.Anchor = AnchorStyles.None;
            this.abtnCenter.Animation = true;
            this.abtnCenter.AnimationRegion = AnimationRgn.Full;
            this.tlpFeed.SetColumnSpan(this.abtnCenter, 2);
            this.abtnCenter.Image = null;
            this.abtnCenter.ImageAlign = AnchorStyles.Top;
            this.abtnCenter.Location = new Point(147, 201);
            this.abtnCenter.Name = "abtnCenter";
            this.abtnCenter.Size = new Size(85, 35);
            this.abtnCenter.TabIndex = 6;
            this.abtnCenter.TextAlign = ContentAlignment.MiddleCenter;
            this.abtnCenter.TextBoxAlign = AnchorStyles.Left;
            this.abtnCenter.Click += new EventHandler(this.abtnCenter_Click);
            // 
            // FeedBox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = Color.FromArgb(30, 30, 30);
            this.ClientSize = new Size(399, 283);
            this.CloseBox = false;
            this.Controls.Add(this.tlpFeed);
            this.ForeColor = Color.White;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FeedBox";
            this.Padding = new Padding(8, 31, 8, 8);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "";
            this.TopMost = true;
            this.tlpFeed.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Holds a look for a FeedBox and applies it when assigned as Parent. Each constructor sets
    /// only the values it takes; the rest stay Color.Empty, Size.Empty or null, and the Parent
    /// setter handles each of those defaults as shown there.
    /// </summary>
    public class FeedBoxDesigner
    {
        private FeedBox _parent = null;
        /// <summary>
        /// Every assignment restyles the given dialog at once, and the designer keeps only the last
        /// dialog it styled.
        /// </summary>
        internal FeedBox Parent
        {
            get { return _parent; }
            set
            {
                _parent = value;
                // Font, BackColor, ForeColor and both title bar colours are always applied, given
                // or not. A designer built without a font therefore sets the dialog's Font to
                // null. Font comes first, as the dialog and its buttons scale with it.
                _parent.Font = Font;
                // Size.Empty means no size was given, so the dialog keeps its own. A designer
                // built with width 0 and height 0 also gives Size.Empty and is skipped.
                if (Size != Size.Empty) _parent.Size = Size;
                // Buttons take ButtonBackColor if it is set, else the designer's BackColor, the
                // same colour the dialog body gets below.
                if (ButtonBackColor != Color.Empty)
                {
                    System.Collections.Accumulations.Controls(_parent).OfType<AnimationButton>().ToList().ForEach(btn => btn.BackColor = ButtonBackColor);
                }
                else
                {
                    System.Collections.Accumulations.Controls(_parent).OfType<AnimationButton>().ToList().ForEach(btn => btn.BackColor = BackColor);
                }
                // Same fallback for button text: ButtonForeColor if set, else ForeColor.
                if (ButtonForeColor != Color.Empty)
                {
                    System.Collections.Accumulations.Controls(_parent).OfType<AnimationButton>().ToList().ForEach(btn => btn.ForeColor = ButtonForeColor);
                }
                else
                {
                    System.Collections.Accumulations.Controls(_parent).OfType<AnimationButton>().ToList().ForEach(btn => btn.ForeColor = ForeColor);
                }
                // Resizes only the buttons still in tlpFeed, which ButtonsChange has already
                // pruned.
                if (ButtonSize != Size.Empty) _parent.tlpFeed.Controls.OfType<AnimationButton>().ToList().ForEach(button => button.Size = ButtonSize);
                // Goes through FeedBox's BackColor override, so the grid background follows as
                // well.
                _parent.BackColor = BackColor;
                _parent.ForeColor = ForeColor;
                // The title bar background is carried by the form's BorderColor.
                _parent.BorderColor = TitlebarBackColor;
                _parent.TitlebarForeColor = TitlebarForeColor;
            }
        }

        public AnimationButton ButtonTemplate { get; set; }
        public Size ButtonSize { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public Size Size { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Color TitlebarBackColor { get; set; }
        public Color TitlebarForeColor { get; set; }
        public Color ButtonBackColor { get; set; }
        public Color ButtonForeColor { get; set; }
        public Font Font { get; set; }

        //Default FeedBox Designer
        public FeedBoxDesigner(Color backcolor, Color forecolor, Color titlebarbackcolor, Color titlebarforecolor)
        {
            BackColor = backcolor;
            ForeColor = forecolor;
            TitlebarBackColor = titlebarbackcolor;
            TitlebarForeColor = titlebarforecolor;
        }

        public FeedBoxDesigner(Font font, Color backcolor, Color forecolor, Color titlebarbackcolor, Color titlebarforecolor)
        {
            Font = font;
            BackColor = backcolor;
            ForeColor = forecolor;
            TitlebarBackColor = titlebarbackcolor;
            TitlebarForeColor = titlebarforecolor;
        }

        #region Size
        /// <summary>
        /// Size and font, with the buttons falling back to the body colours.
        /// </summary>
        public FeedBoxDesigner(Size size, Font font, Color backcolor, Color forecolor, Color titlebarbackcolor, Color titlebarforecolor)
        {
            Size = size;
            Font = font;
            BackColor = backcolor;
            ForeColor = forecolor;
            TitlebarBackColor = titlebarbackcolor;
            TitlebarForeColor = titlebarforecolor;
        }

        /// <summary>
        /// Width 300 and height 200 become Size(300, 200), which the Parent setter applies because
        /// it is not Size.Empty.
        /// </summary>
        public FeedBoxDesigner(int width, int height, Color backcolor, Color forecolor, Color titlebarbackcolor, Color titlebarforecolor)
        {
            Width = width;
            Height = height;
            Size = new Size(width, height);
            BackColor = backcolor;
            ForeColor = forecolor;
            TitlebarBackColor = titlebarbackcolor;
            TitlebarForeColor = titlebarforecolor;
        }
        public FeedBoxDesigner(int width, int height, Font font, Color backcolor, Color forecolor, Color titlebarbackcolor, Color titlebarforecolor)
        {
            Width = width;
            Height = height;
            Size = new Size(width, height);
            Font = font;
            BackColor = backcolor;
            ForeColor = forecolor;
            TitlebarBackColor = titlebarbackcolor;
            TitlebarForeColor = titlebarforecolor;
        }
        public FeedBoxDesigner(Size size, Color backcolor, Color forecolor, Color titlebarbackcolor, Color titlebarforecolor)
        {
            Width = size.Width;
            Height = size.Height;
            Size = size;
            BackColor = backcolor;
            ForeColor = forecolor;
            TitlebarBackColor = titlebarbackcolor;
            TitlebarForeColor = titlebarforecolor;
        }

        #endregion

        //Default Buttoncolor
        public FeedBoxDesigner(Color backcolor, Color forecolor, Color titlebarbackcolor, Color titlebarforecolor, Color buttonbackcolor, Color buttonforecolor)
        {
            BackColor = backcolor;
            ForeColor = forecolor;
            TitlebarBackColor = titlebarbackcolor;
            TitlebarForeColor = titlebarforecolor;
            ButtonBackColor = buttonbackcolor;
            ButtonForeColor = buttonforecolor;
        }

        //Width & H + buttoncolors
        public FeedBoxDesigner(Size size, Color backcolor, Color forecolor, Color titlebarbackcolor, Color titlebarforecolor, Color buttonbackcolor, Color buttonforecolor)
        {
            Width = size.Width;
            Height = size.Height;
            Size = size;
            BackColor = backcolor;
            ForeColor = forecolor;
            TitlebarBackColor = titlebarbackcolor;
            TitlebarForeColor = titlebarforecolor;
            ButtonBackColor = buttonbackcolor;
            ButtonForeColor = buttonforecolor;
        }

        //Size & Font & buttoncolors
        public FeedBoxDesigner(Size size, Font font, Color backcolor, Color forecolor, Color titlebarbackcolor, Color titlebarforecolor, Color buttonbackcolor, Color buttonforecolor)
        {
            Width = size.Width;
            Height = size.Height;
            Size = size;
            Font = font;
            BackColor = backcolor;
            ForeColor = forecolor;
            TitlebarBackColor = titlebarbackcolor;
            TitlebarForeColor = titlebarforecolor;
            ButtonBackColor = buttonbackcolor;
            ButtonForeColor = buttonforecolor;
        }

        //Size & Font & buttoncolors & ButtonSize
        public FeedBoxDesigner(Size size, Font font, Color backcolor, Color forecolor,
            Color titlebarbackcolor, Color titlebarforecolor, Color buttonbackcolor, Color buttonforecolor, Size buttonsize)
        {
            ButtonSize = buttonsize;
            Width = size.Width;
            Height = size.Height;
            Size = size;
            Font = font;
            BackColor = backcolor;
            ForeColor = forecolor;
            TitlebarBackColor = titlebarbackcolor;
            TitlebarForeColor = titlebarforecolor;
            ButtonBackColor = buttonbackcolor;
            ButtonForeColor = buttonforecolor;
        }
        //Width & Height & Font & buttoncolors
        public FeedBoxDesigner(int width, int height, Font font, Color backcolor, Color forecolor, Color titlebarbackcolor, Color titlebarforecolor, Color buttonbackcolor, Color buttonforecolor)
        {
            Width = width;
            Height = height;
            Size = new Size(width, height);
            Font = font;
            BackColor = backcolor;
            ForeColor = forecolor;
            TitlebarBackColor = titlebarbackcolor;
            TitlebarForeColor = titlebarforecolor;
            ButtonBackColor = buttonbackcolor;
            ButtonForeColor = buttonforecolor;
        }



    }
}

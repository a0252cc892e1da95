/*
 * Builds and shows a modal dialog that can carry a message, one input control and a set of
 * buttons. Each Notify.Show overload forwards to Result, which constructs a NotifyWindow, blocks
 * on ShowDialog and packs the dialog result, the captured value and the window into a
 * NotifyResult. The NotifyWindow constructor sizes a TableLayoutPanel, with columns taken from the
 * button set and rows from the type. It then adds, in a fixed order, the message label, the input
 * control and the buttons, and last applies the optional NotifyDesigner styling. The input
 * controls write into the shared _value field from their event handlers, so Value holds the last
 * selection or edit when the dialog closes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms {
  public static class Notify {
    public static NotifyResult Show(string message) => Result(message);
    public static NotifyResult Show(string message, string title) => Result(message, title);
    public static NotifyResult Show(string message, string title, NotifyButtons buttons, params CustomNotifyButton[] custombuttons) => Result(message, title, buttons, NotifyType.Message, null, null, null, custombuttons);
    public static NotifyResult Show(string message, string title, NotifyButtons buttons, NotifyType type, object source, params CustomNotifyButton[] custombuttons) => Result(message, title, buttons, type, source, null, null, custombuttons);
    public static NotifyResult Show(string message, string title, NotifyButtons buttons, NotifyType type, object source, Bitmap icon, params CustomNotifyButton[] custombuttons) => Result(message, title, buttons, type, source, icon, null, custombuttons);
    public static NotifyResult Show(string message, string title, NotifyButtons buttons, NotifyType type, object source, Bitmap icon, NotifyDesigner design, params CustomNotifyButton[] custombuttons) => Result(message, title, buttons, type, source, icon, design, custombuttons);
    /// <summary>
    /// Every public overload lands here, with any argument it does not take filled by null or by
    /// these defaults, so a plain message gets one OK button and no input control.
    /// </summary>
    private static NotifyResult Result(string message, string title = "", NotifyButtons buttons = NotifyButtons.OK, NotifyType type = NotifyType.Message, object source = null, Bitmap icon = null, NotifyDesigner design = null, params CustomNotifyButton[] custombuttons)
    {
      NotifyWindow notify = new NotifyWindow(message, title, buttons, type, source, icon, design, custombuttons);
      // ShowDialog blocks until the window closes, so Value is read only afterwards and reflects
      // the final selection or edit.
      return new NotifyResult(notify.ShowDialog(), notify.Value, notify);
    }
  }
  public class NotifyWindow : FormEx {

    /// <summary>
    /// Runs only the designer setup and double buffering; no message, input control or buttons are
    /// built, so Notify.Show never uses this constructor.
    /// </summary>
    public NotifyWindow() {
      InitializeComponent();
      table.DoubleBuffer(true);
      yes_ok_button.DoubleBuffer(true);
      no_button.DoubleBuffer(true);
      cancel_button.DoubleBuffer(true);
    }
    public NotifyWindow(string message, string title = "", NotifyButtons buttons = NotifyButtons.OK, NotifyType type = NotifyType.Message, object source = null, Bitmap icon = null, NotifyDesigner design = null, params CustomNotifyButton[] custombuttons)
    {
      InitializeComponent();
      Text = title;
      // Without an icon, a blank 1x1 bitmap supplies the handle, so the window still gets an Icon
      // object.
      Icon = Icon.FromHandle((icon == null ? new Bitmap(1,1) : icon).GetHicon());
      // Must be assigned before SetColumns, which reads the array length for NotifyButtons.Custom.
      customnotifybuttons = custombuttons;
      _source = source;
      // Text already holds the title at this point, and SetRows reads it.
      _columnrowcounts = new Size(SetColumns(buttons), SetRows(type));
      table.ColumnCount = _columnrowcounts.Width; //Standartspalten zuweisen
      table.RowCount = _columnrowcounts.Height; //Standartzeilen zuweisen
      // InitializeComponent created one 100% column style, and each extra column gets another 100%
      // style, so equal percentages split the width evenly; YesNoCancel gives three styles of 100
      // and three equal thirds.
      for (int cc = 1; cc < _columnrowcounts.Width; cc++) //Spalten an breite anpassen
        table.ColumnStyles.Insert(cc, new ColumnStyle(SizeType.Percent, 100F));
      // Row 0 starts as a 100% row from InitializeComponent; with a message it is switched to
      // AutoSize, and for input types a 100% row is inserted below it so the input control takes
      // the leftover height.
      if(type == NotifyType.Message) {
        if(message != "")
          table.RowStyles[0] = new RowStyle(SizeType.AutoSize);
      } else if (type != NotifyType.Message) {
        if(message != "") {
          table.RowStyles[0] = new RowStyle(SizeType.AutoSize);
          table.RowStyles.Insert(1, new RowStyle(SizeType.Percent, 100f));
        }
      }
      
      //Elemente einfügen
      CreateMessage(message);
      // CreateButtons must run before Designer, because Designer styles the buttons it finds in
      // the table.
      CreateOutputControl(type, message);
      CreateButtons(buttons);
      Designer(design);
    }
    /// <summary>
    /// Maps the button set to a column count: 1 for OK, 2 for YesNo and OkCancel, 3 for
    /// YesNoCancel, and the custom array length for Custom (0 if the array is null).
    /// </summary>
    private int SetColumns(NotifyButtons buttons)
    {
      if(buttons == NotifyButtons.OK) {
        return 1;
      }
      else if(buttons == NotifyButtons.YesNo || buttons == NotifyButtons.OkCancel) {
        return 2;
      }
      else if(buttons == NotifyButtons.YesNoCancel) {
        return 3;
      }
      else if(buttons == NotifyButtons.Custom) {
        return customnotifybuttons == null ? 0 : customnotifybuttons.Length;
      }
      else {
        return 0;
      }
    }
    /// <summary>
    /// Message always gets 1 row; any other type gets 2 when the title in Text is non-empty and 1
    /// when it is empty.
    /// </summary>
    private int SetRows(NotifyType type)
    {
      if(type == NotifyType.Message) {
        return 1; 
      }
      else if(type != NotifyType.Message && Text == "") {
        return 1;
      } else if (type != NotifyType.Message && Text != "") {
        return 2;
      } else {
        return 0;
      }
    }
    private void CreateMessage(string message)
    {
      if (message != "") {
        messagelabel.Anchor = AnchorStyles.None;
        messagelabel.AutoSize = true;
        messagelabel.Padding = new Padding(5);
        messagelabel.TextAlign = ContentAlignment.MiddleCenter;
        messagelabel.Text = message;
        table.Controls.Add(messagelabel, 0, 0);
        // Spanning every column keeps the label centred over all buttons rather than sitting in
        // the first column.
        table.SetColumnSpan(messagelabel, table.ColumnCount);
      }
    }
    private void CreateOutputControl(NotifyType type, string message)
    {
      Control outcontrol = null;
      if (type != NotifyType.Message) {
        if (type == NotifyType.TextBox) {
          textbox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
          textbox.TextChanged += (object sender, EventArgs e) => _value = textbox.Text;
          // The exact type test means only a string source pre-fills the box; any other object is
          // ignored.
          if (_source != null && _source.GetType() == typeof(string)) textbox.Text = _source.ToString();
          outcontrol = textbox;
        } else if (type == NotifyType.Login) {
          maskedtextbox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
          maskedtextbox.PasswordChar = '*';
          maskedtextbox.TextChanged += (object sender, EventArgs e) => _value = maskedtextbox.Text;
          if (_source != null && _source.GetType() == typeof(string)) maskedtextbox.Text = _source.ToString();
          outcontrol = maskedtextbox;
        } else if (type == NotifyType.DataGrid) {
          datagridview.Dock = DockStyle.Fill;
          // Selecting rows makes Value the SelectedRows collection, while finishing a cell edit
          // makes Value the bound source object itself.
          datagridview.SelectionChanged += (object sender, EventArgs e) => _value = datagridview.SelectedRows; //an value übergeben
          datagridview.CellEndEdit += (object sender, DataGridViewCellEventArgs e) => _value = _source;
          if (_source != null) datagridview.DataSource = _source;
          datagridview.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
          outcontrol = datagridview;
        } else if (type == NotifyType.ListBox) {
          listbox.Dock = DockStyle.Fill;
          listbox.SelectedIndexChanged += (object sender, EventArgs e) => _value = listbox.SelectedItem; //an value übergeben
          // The source is handed straight to DataSource, so Value becomes whichever item is
          // currently selected.
          if (_source != null) listbox.DataSource = _source;
          outcontrol = listbox;
        } else if (type == NotifyType.GroupView) {
          groupview.GroupAlignment = GroupView.GroupAlignmentEnum.Top;
          groupview.EnableHeadersVisualStyles = false;
          groupview.DatetimeToDate = false;
          groupview.AutoGenerateColumns = true;
          groupview.Dock = DockStyle.Fill;
          groupview.SelectionChanged += (object sender, EventArgs e) => _value = groupview.SelectedRows; //an value übergeben
          groupview.CellEndEdit += (object sender, DataGridViewCellEventArgs e) => _value = _source;
          groupview.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
          // Runs before Designer, so groups take the title bar colour in effect now, not the one
          // from the design. An empty TitlebarBackColor means the bar shows the border colour.
          groupview.GroupBackColor = TitlebarBackColor == Color.Empty ? BorderColor : TitlebarBackColor;
          groupview.GroupForeColor = groupview.GroupBackColor.GetReadableForeColor();
          // GroupView takes only a DataTable source; any other object leaves it empty.
          if (_source != null && _source.GetType() == typeof(DataTable)) groupview.Source = (DataTable)_source;
          outcontrol = groupview;
        } else if (type == NotifyType.ListView) {
          listview.Dock = DockStyle.Fill;
          listview.SelectedIndexChanged += (object sender, EventArgs e) => _value = listview.SelectedItems; //an value übergeben
          if (_source != null) {
            // Lists, arrays and lazily evaluated sequences of items are all taken.
            if (_source is IEnumerable<ListViewItem>) {
              listview.Items.AddRange(((IEnumerable<ListViewItem>)_source).ToArray());
            }
          }          
          outcontrol = listview;
        }
      }

      //ausgabeelement einsetzen
      if (outcontrol != null) {
        // The margin and the column span below apply to whichever input control was chosen;
        // Message leaves outcontrol null, so nothing is added.
        outcontrol.Margin = new Padding(10);
        // Without a message the control takes row 0, which still has its 100% style; otherwise it
        // goes into the 100% row inserted at index 1.
        table.Controls.Add(outcontrol, 0, (message == "") ? 0 : 1);
        table.SetColumnSpan(outcontrol, table.ColumnCount);
      }
    }
    private void CreateButtons(NotifyButtons buttons)
    {
      if(buttons == NotifyButtons.OK) {
        yes_ok_button.Text = "OK";
        yes_ok_button.Click += (object sender, EventArgs e) => {
          // Commits a pending cell edit so an edited value reaches the bound source before the
          // dialog closes; the No and Cancel handlers skip this step.
          if (datagridview != null) datagridview.EndEdit(DataGridViewDataErrorContexts.Commit);
          DialogResult = DialogResult.OK;
        };
        table.Controls.Add(yes_ok_button, 0, table.RowCount + 1);
      }
      else if (buttons == NotifyButtons.YesNo || buttons == NotifyButtons.YesNoCancel) {
        yes_ok_button.Text = "Ja";
        yes_ok_button.Click += (object sender, EventArgs e) => {
          if (datagridview != null) datagridview.EndEdit(DataGridViewDataErrorContexts.Commit);
          DialogResult = DialogResult.Yes;
        };
        no_button.Text = "Nein";
        // Setting DialogResult ends ShowDialog, and that value becomes NotifyResult.Result.
        no_button.Click += (object sender, EventArgs e) => DialogResult = DialogResult.No;
        table.Controls.Add(yes_ok_button, 0, table.RowCount + 1);
        table.Controls.Add(no_button, 1, table.RowCount + 1);
        if (buttons == NotifyButtons.YesNoCancel) {
          cancel_button.Text = "Abbrechen";
          cancel_button.Click += (object sender, EventArgs e) => DialogResult = DialogResult.Cancel;
          table.Controls.Add(cancel_button, 2, table.RowCount + 1);
        }
      }
      else if(buttons == NotifyButtons.OkCancel) {
        yes_ok_button.Text = "OK";
        yes_ok_button.Click += (object sender, EventArgs e) => {
          if (datagridview != null) datagridview.EndEdit(DataGridViewDataErrorContexts.Commit);
          DialogResult = DialogResult.OK;
        };
        cancel_button.Text = "Abbrechen";
        cancel_button.Click += (object sender, EventArgs e) => DialogResult = DialogResult.Cancel;
        table.Controls.Add(yes_ok_button, 0, table.RowCount + 1);
        table.Controls.Add(cancel_button, 1, table.RowCount + 1);
      }
      else if (buttons == NotifyButtons.Custom) {
        // Custom buttons fill columns from 0 upward, one per array entry, which matches the column
        // count SetColumns computed.
        for (int i = 0; i < customnotifybuttons.Length; i++) {
          AnimationButton btn = new AnimationButton();
          // Declared inside the loop so each click handler captures its own entry and returns that
          // entry's ClickResult.
          CustomNotifyButton customize = customnotifybuttons[i];
          btn.Text = customize.Text;
          btn.Click += (object sender, EventArgs e) => DialogResult = customize.ClickResult;
          table.Controls.Add(btn, i, table.RowCount + 1);
        }
      }
      // Standard and custom buttons are all AnimationButton, so every button gets the same margin
      // and bottom anchor.
      table.Controls.OfType<AnimationButton>().ToList().ForEach((AnimationButton btn) => {
          btn.Margin = new Padding(5);
          btn.Anchor = AnchorStyles.Bottom;
        });
    }
    private void Designer(NotifyDesigner design)
    {
      // A null design keeps the defaults from InitializeComponent; inside, empty colours and sizes
      // are skipped so those values stay as they are.
      if(design != null) {
        if (design.BackColor != Color.Empty) {
          BackColor = design.BackColor;
          if(datagridview != null) {
            datagridview.BackgroundColor = design.BackColor;
            datagridview.DefaultCellStyle.BackColor = design.BackColor;
          }
        }
        if (design.ForeColor != Color.Empty) ForeColor = design.ForeColor;
        if (design.BorderColor != Color.Empty) BorderColor = design.BorderColor;
        // Applied even when null; a null Font makes the control use its ambient font. It comes
        // before Size, as the dialog scales with its font.
        Font = design.Font;
        if (design.Size != Size.Empty) Size = design.Size;
        // A radius of 0 or less turns rounded corners off; any positive radius rounds all four
        // corners.
        RoundedCorners = design.Radius > 0 ? RectangleCorners.All : RectangleCorners.None;
        Radius = design.Radius;
        BorderWidth = design.BorderWidth;
        MinimizeBox = design.MinimizeBox;
        // Title bar values are copied without an emptiness check, so an empty colour in the design
        // replaces the current one.
        TitlebarBackColor = design.Titlebar.BackColor;
        TitlebarForeColor = design.Titlebar.ForeColor;
        TitlebarHeight = design.Titlebar.Height;
        // Only buttons already in the table are styled, which is why this method runs after
        // CreateButtons.
        table.Controls.OfType<AnimationButton>().ToList().ForEach((AnimationButton btn) => {
          if (design.Buttons.BackColor != Color.Empty) btn.BackColor = design.Buttons.BackColor;
          if (design.Buttons.ForeColor != Color.Empty) btn.ForeColor = design.Buttons.ForeColor;
          if (design.Buttons.BorderColor != Color.Empty) btn.BorderColor = design.Buttons.BorderColor;
          if (design.Buttons.Size != Size.Empty) btn.Size = design.Buttons.Size;
          // Buttons take the design font as is, null included, just like the form above.
          btn.Font = design.Font;
          btn.Radius = design.Buttons.Radius;
          btn.BorderSize = design.Buttons.BorderWidth;
          btn.AnimationRegion = design.Buttons.AnimationRegion;
        });
      }
    }

    private object _source = null;
    /// <summary>
    /// Read only while the input control is built in the constructor; assigning it later does not
    /// rebind any control.
    /// </summary>
    public object Source {
      get => _source;
      set => _source = value;
    }

    /// <summary>
    /// This placeholder stays as the result whenever no input event fires, for example with
    /// NotifyType.Message.
    /// </summary>
    private object _value = "[Empty]";
    public object Value {
      get => _value;

      set => _value = value;
    }

    /// <summary>
    /// Read only in the constructor to size the table; changing it afterwards does not change the
    /// layout.
    /// </summary>
    private Size _columnrowcounts = new Size(0, 0);
    public Size ColumnRowCount {
      get => _columnrowcounts;
      set => _columnrowcounts = value;
    }

    //controls
    private TableLayoutPanel table;
    private TextBox textbox = new TextBox();
    private MaskedTextBox maskedtextbox = new MaskedTextBox();
    private ListBox listbox = new ListBox();
    private ListView listview = new ListView();
    private DataGridView datagridview = new DataGridView();
    private GroupView groupview = new GroupView();
    internal Label messagelabel = new Label();

    /// <summary>
    /// Null unless custom buttons are passed in; the constructor stores the params array here.
    /// </summary>
    private CustomNotifyButton[] customnotifybuttons = null;
    internal AnimationButton yes_ok_button = new AnimationButton();
    internal AnimationButton no_button = new AnimationButton();
    internal AnimationButton cancel_button = new AnimationButton();

    /// <summary>
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Windows Form-Designer generierter Code
    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent() {
      table = new TableLayoutPanel();
      SuspendLayout();
      // 
      // table
      // 
      table.ColumnCount = 1;
      table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      table.Dock = DockStyle.Fill;
      table.Location = new Point(10, 33);
      table.Margin = new Padding(0);
      table.Name = "table";
      table.RowCount = 1;
      table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      table.Size = new Size(392, 214);
      table.TabIndex = 1;
      // 
      // Notify
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new Size(300, 200);
      Controls.Add(table);
      MaximizeBox = false;
      Name = "Notify";
      Padding = new Padding(10, 33, 10, 10);
      RegionBounds = new Rectangle(15, 15, 412, 257);
      StartPosition = FormStartPosition.CenterScreen;
      SystemMenu = false;
      Text = "Notify";
      TopMost = true;
      ResumeLayout(false);
    }
    #endregion
  }
  /// <summary>
  /// Auswahlmöglichkeiten in einer Meldung
  /// </summary>
  public enum NotifyButtons {
    OK,
    YesNo,
    OkCancel,
    YesNoCancel,
    /// <summary>
    /// Buttons come from the CustomNotifyButton array, one column each.
    /// </summary>
    Custom
  }
  /// <summary>
  /// Typ der Meldung
  /// </summary>
  public enum NotifyType {
    /// <summary>
    /// Every value except Message adds one input control below the message, and that control feeds
    /// Value.
    /// </summary>
    Message,
    TextBox,
    Login,
    DataGrid,
    ListBox,
    GroupView,
    ListView
  }
  /// <summary>
  /// Custom struct, for data transport
  /// </summary>
  public struct CustomNotifyButton {
    /// <summary>
    /// Caption of the custom button; ClickResult becomes the dialog result when it is clicked.
    /// </summary>
    public string Text { get; set; }
    public DialogResult ClickResult { get; set; }
  }
  /// <summary>
  /// Ergebnis einer Meldung (Ergebnis und Rückgabewert)
  /// </summary>
  public class NotifyResult
  {
    /// <summary>
    /// Ergebnis, dass der Benutzer auswählt
    /// </summary>
    public DialogResult Result { get; set; }
    /// <summary>
    /// Ergebnis, dass die Eingabeoption bietet.
    /// </summary>
    public object Value { get; set; }
    /// <summary>
    /// Fenster Instanz
    /// </summary>
    private NotifyWindow Window { get; set; }
    /// <summary>
    /// The window is kept in a private property, so callers can reach only Result and Value.
    /// </summary>
    public NotifyResult(DialogResult result, object value, NotifyWindow window) {
      Result = result;
      Value = value;
      Window = window;
    }
  }
  /// <summary>
  /// Eigenschaften der Meldung
  /// </summary>
  public class NotifyDesigner {
    /// <summary>
    /// Color.Empty, the default, means the form keeps its own colour.
    /// </summary>
    public Color BackColor { get; set; }
    public Color ForeColor { get; set; }
    public Color BorderColor { get; set; }
    /// <summary>
    /// Values above 0 turn on rounded corners for all four corners of the window.
    /// </summary>
    public int Radius { get; set; } = 0;
    public int BorderWidth { get; set; } = 1;
    /// <summary>
    /// Assigned to the form and to every button even when null.
    /// </summary>
    public Font Font { get; set; }
    public Size Size { get; set; }
    public bool MinimizeBox { get; set; } = true;
    public TitlebarDesign Titlebar { get; set; } = new TitlebarDesign();
    public ButtonDesign Buttons { get; set; } = new ButtonDesign();
    /// <summary>
    /// Titelleisten Eigenschaften
    /// </summary>
    public class TitlebarDesign {
      public Color BackColor { get; set; }
      public Color ForeColor { get; set; }
      /// <summary>
      /// Defaults to the system caption height, so an unchanged design keeps a standard title bar
      /// height.
      /// </summary>
      public int Height { get; set; } = SystemInformation.CaptionHeight;
    }
    /// <summary>
    /// Buttoneigenschaften
    /// </summary>
    public class ButtonDesign {
      public Color BackColor { get; set; }
      public Color ForeColor { get; set; }
      public Color BorderColor { get; set; }
      /// <summary>
      /// Size.Empty, the default, leaves each button at its own size.
      /// </summary>
      public Size Size { get; set; }
      public int Radius { get; set; } = 0;
      /// <summary>
      /// Copied to each button's BorderSize unconditionally, so the default of 2 applies whenever a
      /// design is given.
      /// </summary>
      public int BorderWidth { get; set; } = 2;
      public AnimationRgn AnimationRegion { get; set; } = AnimationRgn.Default;
    }
  }
}

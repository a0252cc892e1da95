namespace System.Windows.Forms {
  /// <summary>
  /// Auswahlmöglichkeiten in der Meldung
  /// </summary>
  public enum FeedBoxButtons {
    OK,
    YesNo,
    OKCancel,
    YesNoCancel
  }
  /// <summary>
  /// Meldungstypen
  /// </summary>
  public enum FeedBoxType {
    Message,
    TextBox,
    MultiLineTextBox,
    DataSource,
    Selection,
    MultiSelection,
    Login
  }
}

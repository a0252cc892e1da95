namespace System.Windows.Forms {
  /// <summary>
  /// Einträge des Systemmenüs
  /// </summary>
  [Flags]
  public enum SystemContextMenuEntry {
    Minimieren = 1,
    Maximieren = 2,
    Schließen = 4,
    Seperator = 8
  }
}

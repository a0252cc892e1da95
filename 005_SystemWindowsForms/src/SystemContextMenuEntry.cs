namespace System.Windows.Forms {
  /// <summary>
  /// Einträge des Systemmenüs
  /// </summary>
  [Flags]
  public enum SystemContextMenuEntry {
    Minimieren = 0,
    Maximieren = 1,
    Schließen = 2,
    Seperator = 3
  }
}

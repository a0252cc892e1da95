namespace System.Drawing
{
    /// <summary>
    /// Specifies which corners of the rectangle is rounded.
    /// </summary>
    [Flags]
    public enum RectangleCorners
    {
        /// <summary>
        /// No corner has rounded.
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Top left corner has rounded.
        /// </summary>
        TopLeft = 1,
        
        /// <summary>
        /// Top right corner has rounded.
        /// </summary>
        TopRight = 2,
        
        /// <summary>
        /// Bottom left corner has rounded.
        /// </summary>
        BottomLeft = 4,
        
        /// <summary>
        /// Bottom right corner has rounded.
        /// </summary>
        BottomRight = 8,
        
        /// <summary>
        /// All corners of the rectangle have rounded.
        /// </summary>
        All = 15,
    }
    
    /// <summary>
    /// Specifies the half of the which half of the rectangle.
    /// </summary>
    public enum WhichHalf
    {
        /// <summary>
        /// Specifies the top-left half of the rectangle.
        /// </summary>
        TopLeft,
        
        /// <summary>
        /// Specifies the bottom-right half of the rectangle.
        /// </summary>
        BottomRight,
        
        /// <summary>
        /// Specifies the whole rectangle.
        /// </summary>
        Both,
    }
}

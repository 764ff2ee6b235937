namespace EvvaTo.Controls
{

    /// <summary>
    /// Specifies the alignment of items within a <see cref="WrapPanel"/>.
    /// </summary>
    public enum WrapPanelAlignment
    {
        /// <summary>
        /// Leftmost position of the row.
        /// </summary>
        Left,

        /// <summary>
        /// Rightmost position of the row.
        /// </summary>
        Right,

        /// <summary>
        /// Center position of the row.
        /// </summary>
        Center
    }

}

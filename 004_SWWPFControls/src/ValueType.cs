using System;

namespace SW_WPF_Controls
{
    /// <summary>
    /// Different ValueTypes each representing a .Net-Datatype
    /// </summary>
    public enum ValueType
    {
        /// <summary>
        /// Allows a sign; stored and bounded as double within the Int32 range.
        /// </summary>
        Int,
        /// <summary>
        /// No sign; the minimum is forced to at least zero.
        /// </summary>
        UInt,
        Double
    }
}

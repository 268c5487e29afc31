using System;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    ///     Used to declare all possible Data types
    /// </summary>
    public enum DataTypeEnum
    {
        /// <summary>
        /// Matched case-insensitively against the DataType attribute.
        /// </summary>
        Integer,
        UnsignedInteger,
        Double,
        String
    }
}

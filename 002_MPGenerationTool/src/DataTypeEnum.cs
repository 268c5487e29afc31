/*
 * Names four value kinds as int constants, Integer 0 through String 3.
 */
using System;

namespace MPGenerationTool
{
    public enum DataTypeEnum
    {
        Integer,
        UnsignedInteger,
        Double,
        String
    }
}

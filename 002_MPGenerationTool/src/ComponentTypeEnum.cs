/*
 * Names seven component kinds as int constants numbered from zero, Memory 0 through Custom 6.
 */
using System;

namespace MPGenerationTool
{
    public enum ComponentTypeEnum
    {
        Memory,
        Processor,
        Fan,
        PowerSupply,
        TemperatureSensor,
        VoltageSensor,
        Custom
    }
}

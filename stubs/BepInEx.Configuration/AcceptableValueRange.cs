// Stand-in for BepInEx's AcceptableValueRange: clamps a value into its range.
using System;

namespace BepInEx.Configuration;

public sealed class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
{
    /// <summary>
    /// No check that min is below max here; BepInEx's constructor throws when it is not.
    /// </summary>
    public AcceptableValueRange(T minValue, T maxValue)
    {
        MinValue = minValue;
        MaxValue = maxValue;
    }

    public T MinValue { get; }

    public T MaxValue { get; }

    public override object Clamp(object value)
    {
        if (MinValue.CompareTo(value) > 0)
        {
            return MinValue;
        }
        return MaxValue.CompareTo(value) < 0 ? MaxValue : value;
    }

    public override string ToDescriptionString()
    {
        return $"From {ConfigEntryBase.ToText(MinValue)} to {ConfigEntryBase.ToText(MaxValue)}";
    }
}

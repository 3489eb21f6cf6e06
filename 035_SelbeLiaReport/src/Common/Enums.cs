/*
 * Enumerations shared by the report's columns and settings.
 */
using Stimulsoft.Base.Serializing;

namespace SelbeLia.Report.Common
{
    public enum GenerateValueType { ByChange, Periodic, Result }
    public enum AggregateType { LastValue, FirstValue, Integral, Average, IntegralAverage, Max, Min, Interpolation, ExactValue, Count, ValuesCount, Sum, Delta }
    public enum DataAttributeType { Value, Time, Quality }
    public enum ConvertNullType { True, False, Inherit }
    /// <summary>
    /// The numbers are explicit. Good is 0, so an unset QualityType is Good, and 1 is not assigned.
    /// </summary>
    public enum QualityType { Good = 0, Bad = 2, Uncertain = 3 }
    public enum LayerType { Primary, Minute, Hour, Day }
    public enum IntegrationMethodType { LeftRectangle, Trapezium }

    public enum IntegrationModeType { Nothing, After, Before, All }
}

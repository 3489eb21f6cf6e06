/*
 * How an analog parameter is represented: Integer is 0 and Float is 1.
 */
namespace Controllers.ModuleTypes
{
    public enum AnalogParamType
    {
        Integer = 0,
        Float = 1
    }
}

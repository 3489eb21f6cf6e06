/*
 * Contracts for modules with per-pin scales and counter use, exposed as get_ and set_ method pairs
 * keyed by pin id, plus the basic pin kinds with Unknown as 0.
 */
namespace Controllers
{
    public interface IModuleScaleHolder
    {
        ModuleScaleScope ModuleScaleScope { get; }

        ModuleScale[] Scales { get; }

        ModuleScale CurrentModuleScale { get; set; }

        ModuleScale get_PinScale(int id);

        void set_PinScale(int id, ModuleScale value);

        bool UseFloatParams { get; set; }
    }

    public interface IPinCounterHolder
    {
        bool get_UseAsCounter(int id);

        void set_UseAsCounter(int id, bool value);
    }

    public enum ModulePinType
    {
        Unknown = 0,
        Discrete = 1,
        Analog = 2,
        Numeral = 3
    }
}

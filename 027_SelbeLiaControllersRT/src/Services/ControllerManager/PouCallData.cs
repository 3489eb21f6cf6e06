namespace SelbeLia.Controllers.RT.Services.ControllerManager
{
    using System.Collections.Generic;

    using SelbeLia.Controllers.Services.ConfigurationService;

    public class PouCallParameter
    {
        public string Name;

        public object Value;

        public PouCallParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public override string ToString()
        {
            // For example, Name "X" and Value 5 give "X := 5".
            return $"{Name} := {Value}";
        }
    }

    public class PouCallData
    {
        public SubscribeItemDef ItemDef;

        public List<PouCallParameter> Params;
    }
}

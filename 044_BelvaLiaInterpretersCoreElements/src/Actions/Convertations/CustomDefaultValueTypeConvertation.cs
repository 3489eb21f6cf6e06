/*
 * Custom conversion that adds only a value format string.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions.Convertations
{
    public class CustomDefaultValueTypeConvertation : CustomConvertation
    {
        public string ValueFormat { get; set; }
    }
}

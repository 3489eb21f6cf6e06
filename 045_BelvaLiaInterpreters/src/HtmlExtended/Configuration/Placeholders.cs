/*
 * Tokens replaced by plain string replacement: the controlType token in predefined control
 * templates, and the other three in both the control and type factory templates.
 */
namespace BelvaLia.Interpreters.HtmlExtended.Configuration
{
    class Placeholders
    {
        public static string TypeFileDependencyPlaceholder = "{{ controlType }}";
        public static string ControlsFactoryDependenciesPlaceholder = "{{ dependencies }}";
        public static string ControlsFactoryArgumentsPlaceholder = "{{ arguments }}";
        public static string ControlsFactoryAssignmentsPlaceholder = "{{ assignments }}";
    }
}

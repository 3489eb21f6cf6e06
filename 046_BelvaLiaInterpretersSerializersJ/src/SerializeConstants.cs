/*
 * Holds the JSON key names and the path separator "/" used by the path builders.
 */
namespace BelvaLia.Interpreters.Serializers.Json
{
    internal class SerializeConstants
    {
        public const string RolePropertyName = "role";
        public const string DefaultValuePropertyName = "defaultValue";
        public const string PathLevelSeparator = "/";
    }
}

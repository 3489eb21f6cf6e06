/*
 * Access-right flags, where readWritable is 1 | 2 = 3, and the string names of three item
 * properties.
 */
namespace OpcDaPipe.Data
{
    public enum accessRights
    {
        readable = 1,
        writable = 2,
        readWritable = readable | writable
    }
    public static class OpcDaPropertyType
    {
        public const string AccessRights = "accessRights";
        public const string DataType = "dataType";
        public const string Description = "description";
    }
}

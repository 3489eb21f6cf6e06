/*
 * Four storage kinds for a value; Auto, being zero, is the default.
 */
namespace AlvaVio.Framework.Core.DataModel.Types
{
    public enum StoreValueType
    {
        Auto,

        Numeric,

        String,

        Binary
    }
}

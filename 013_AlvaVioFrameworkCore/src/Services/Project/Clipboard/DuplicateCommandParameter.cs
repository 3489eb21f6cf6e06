/*
 * Carries the items to duplicate and a repeat count that defaults to one, with a constructor for a
 * single item.
 */
namespace AlvaVio.Framework.Core.Services.Project.Clipboard
{
    public class DuplicateCommandParameter
    {
        public DataModel.Instances.ItemInstance[] Items;
        public int Count = 1;

        public DuplicateCommandParameter()
        {
        }
        public DuplicateCommandParameter(DataModel.Instances.ItemInstance item)
        {
            Items = new[] {item};
        }
    }
}

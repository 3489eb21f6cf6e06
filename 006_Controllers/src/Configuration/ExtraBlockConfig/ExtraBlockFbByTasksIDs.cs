/*
 * Writes the FbByTasksIDs block body: one item id per function block, walking user tasks and their
 * items in order, with 0 for blocks without an id. No count is written, so positions only make
 * sense against the same task layout.
 */
using FB.TreeStruct;
using System.IO;
using Controllers.ControllerTypes;
using SelbeLiaLib;

namespace Controllers.Configuration.ExtraBlockConfig
{
    public class ExtraBlockFbByTasksIDs : ExtraBlockBase
    {
        public ExtraBlockFbByTasksIDs(ControllerConfig config)
            : base(config, ExtraBlockID.FbByTasksIDs, 1)
        {
        }

        public override void WriteBody(BinaryWriter w)
        {
            foreach (TaskFB task in _config.UserTasks)
            {
                foreach (FBConfig fb in task.Items)
                {
                    if (fb.HasItemId)
                        w.Write(fb.ItemId);
                    else
                        w.Write((int) 0);
                }
            }
        }
    }
}

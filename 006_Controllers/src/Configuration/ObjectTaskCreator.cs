/*
 * Sets the task layout for an object node: its task is always a TaskFB, and a separate task is
 * made only when the node's bool property asks for it. Which children are scanned, and whether
 * they get their own tasks, depends on whether the node's controller ID property matches the
 * configured controller tree item.
 */
using SelbeLia.Hlp;
using SelbeLiaLib;
using SelbeLia.Common;

namespace Controllers.Configuration
{
    public class ObjectTaskCreator : TaskCreator
    {
        public override TreeItemMask ChildsMask
        {
            get
            {
                // When the property names another controller, only archive children are taken.
                // When it matches, all children are taken.
                int ctrlID = NumProperties.GetIntProperty(CatID.Controller, 1, true);
                if (_config.ControllerTreeItem.ID != ctrlID)
                    return TreeItemMask.Archives;
                else
                    return TreeItemMask.All;
            }
        }

        public override bool ChildsNeedNewTask
        {
            get
            {
                // Logger nodes always give their children new tasks. Otherwise children get new
                // tasks only when the node belongs to another controller.
                if (_treeItem.ObjectType == EObjectType.Logger)
                    return true;
                int ctrlID = NumProperties.GetIntProperty(CatID.Controller, 1, true);
                return _config.ControllerTreeItem.ID != ctrlID;
            }
        }

        public override bool NeedNewTask
        {
            get
            {
                return NumProperties.GetBoolProperty(CatID.ObjectTaskControl, 7, false);
            }
        }
       
        public override TaskConfig CreateTask()
        {
            TaskFB tf = new TaskFB(_config);
            tf.Period = NumProperties.GetIntProperty(CatID.ObjectTaskControl, 3, true, 1000);
            tf.Priority = NumProperties.GetIntProperty(CatID.ObjectTaskControl, 34, true, 100);
            return tf;
        }
    }
}

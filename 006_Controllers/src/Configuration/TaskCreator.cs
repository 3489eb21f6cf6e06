/*
 * Factory that picks a task creator subclass by tree object type. The base class answers with
 * defaults: all children, no new task, and null from CreateTask.
 */
using SelbeLia.Hlp;
using SelbeLiaLib;
using SelbeLia.Common;
using SelbeLia.Common.Hlp;
using AlvaVio.Library;

namespace Controllers.Configuration
{
    public class TaskCreator
    {
        protected ControllerConfig _config;
        protected ITreeItemHlp _treeItem;

        /// <summary>
        /// Protected so that instances come from FromItem. FromItem sets _config and _treeItem only
        /// after construction, so constructors cannot use them.
        /// </summary>
        protected TaskCreator() { }

        public static TaskCreator FromItem(ControllerConfig config, ITreeItemHlp treeItem)
        {
            TaskCreator result;
            // FB types and generic FBs get ObjectTaskCreator; controllers, devices and resources
            // get ControllersTaskCreator; anything else gets the base class.
            switch (treeItem.ObjectType)
            {
                case EObjectType.FB_Type:
                case EObjectType.otGenericFB:
                    result = new ObjectTaskCreator();
                    break;
                case EObjectType.otController:
                case EObjectType.DEVICES:
                case EObjectType.RESOURCE:
                    result = new ControllersTaskCreator();
                    break;
                default:
                    result = new TaskCreator();
                    break;
            }
            result._config = config;
            result._treeItem = treeItem;
            return result;
        }

        public virtual TreeItemMask ChildsMask
        {
            get { return TreeItemMask.All; }
        }

        public virtual bool NeedNewTask
        {
            get { return false; }
        }

        public virtual bool ChildsNeedNewTask
        {
            get { return false; }
        }

        public virtual TaskConfig CreateTask()
        {
            return null;
        }

        /// <summary>
        /// Reads the tree item's properties, so it works only after FromItem has set _treeItem.
        /// </summary>
        protected INumPropertiesHlp NumProperties
        {
            get { return _treeItem.Properties; }
        }
    }
}

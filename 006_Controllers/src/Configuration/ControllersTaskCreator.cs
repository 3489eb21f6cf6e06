/*
 * Builds the task configuration for a controller tree node, picking the task class from the node's
 * object type. An OPC node becomes a controller task, or a serial task over a virtual port when
 * internal modules use a protocol. A port node becomes a serial task for an RS port whose protocol
 * asks for one, or for a virtual port. A control node becomes a resource task.
 */
using System;
using SelbeLiaLib;
using SelbeLia.Common;
using SelbeLia.Hlp;
using FB.TreeStruct;
using Controllers.Ports.VirtualPort;
using Controllers.Ports;

namespace Controllers.Configuration
{
    public class ControllersTaskCreator : TaskCreator
    {
        #region ITaskCreator Members

        public override TaskConfig  CreateTask()
        {
            // Stays null unless the node's FB object is a composite host, in which case the port
            // branch below ends in return null.
            CompositeInstance compInstance = null;
            object fbObject = _treeItem.FBObject;
            if (fbObject is CompositeHostObject)
                compInstance = ((CompositeHostObject)fbObject).Instance;

            TaskConfig taskCfg;
            switch (_treeItem.ObjectType)
            {
                case EObjectType.otOPC:
                    if (_config.InternalModulesProtocol == null)
                        taskCfg = new TaskController(_config);
                    else
                        taskCfg = new TaskSerial(_config, new VirtualPortInstance("", new ProtocolInstance(_config.InternalModulesProtocol)));
                    break;
                case EObjectType.otPort:
                    if(compInstance is RSInstance) 
                    {
                        RSInstance rsCompInstance = (RSInstance)compInstance;
                        // An RS port whose current protocol needs no task gets none, and the
                        // caller receives null instead of a config.
                        if (!rsCompInstance.CurrentProtocol.NeedCreateTask)
                            return null;
                        taskCfg = new TaskSerial(_config, compInstance);
                    }
                    else if(compInstance is VirtualPortInstance)
                        taskCfg = new TaskSerial(_config, compInstance);
                    else 
                        return null;
                    break;
                case EObjectType.Control:
                    taskCfg = new ResourceTask(_config);
                    break;
                default:
                    throw new InvalidOperationException("Недопустимый элемент узла " + _treeItem.DisplayName);
            }
            // Period defaults to 1000 and priority to 100 when the properties are absent, the same
            // reads ObjectTaskCreator uses.
            taskCfg.Period = NumProperties.GetIntProperty(CatID.ObjectTaskControl, 3, true, 1000);
            taskCfg.Priority = NumProperties.GetIntProperty(CatID.ObjectTaskControl, 34, true, 100);

            return taskCfg;
        }

        /// <summary>
        /// Always true, so every node this creator handles gets a task of its own.
        /// </summary>
        public override bool NeedNewTask
        {
            get { return true; }
        }

        #endregion

    }
}

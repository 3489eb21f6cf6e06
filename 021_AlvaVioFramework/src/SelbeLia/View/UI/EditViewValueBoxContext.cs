/*
 * A minimal ITypeDescriptorContext passed to UITypeEditor.EditValue. It exposes only the edited
 * item through Instance. Container, PropertyDescriptor and every service are null.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace SelbeLia.View.UI
{
    public class EditViewValueBoxContext : ITypeDescriptorContext, IServiceProvider
    {
        ItemInstance _inst;

        public EditViewValueBoxContext(ItemInstance inst)
        {
            _inst = inst;
        }

        #region ITypeDescriptorContext Members

        public IContainer Container
        {
            get { return null; }
        }

        public object Instance
        {
            get { return _inst; }
        }

        public void OnComponentChanged()
        {
        }

        /// <summary>
        /// Returning true tells the editor the change may proceed.
        /// </summary>
        public bool OnComponentChanging()
        {
            return true;
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get { return null; }
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Returns null for every service type, so an editor asking for a service such as
        /// IWindowsFormsEditorService gets none from here.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return null;
        }

        #endregion
    }
}

/*
 * Wraps a PropertiesPresenterObject and an optional PropertyDescriptor as an
 * ITypeDescriptorContext for code that takes one; only Instance and PropertyDescriptor return
 * values, and every other member throws NotSupportedException.
 */
using System;
using System.ComponentModel;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;

namespace AlvaVio.Framework.UI.Controls
{
    public class StiGridContext : ITypeDescriptorContext
    {
        private readonly PropertiesPresenterObject _instance;
        private readonly PropertyDescriptor _descriptor;

        /// <summary>
        /// Code using this context must not read Container or call GetService or the change
        /// notifications, since each throws.
        /// </summary>
        public IContainer Container
        {
            get { throw new NotSupportedException(); }
        }

        public object Instance
        {
            get { return _instance; }
        }

        public void OnComponentChanged()
        {
            throw new NotSupportedException();
        }

        public bool OnComponentChanging()
        {
            throw new NotSupportedException();
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get { return _descriptor; }
        }

        public object GetService(Type serviceType)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// descriptor defaults to null, so PropertyDescriptor returns null unless the caller passes
        /// one.
        /// </summary>
        public StiGridContext(PropertiesPresenterObject instance, PropertyDescriptor descriptor = null)
        {
            _instance = instance;
            _descriptor = descriptor;
        }

    }
}

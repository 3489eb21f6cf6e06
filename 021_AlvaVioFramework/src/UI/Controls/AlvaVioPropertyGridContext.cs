/*
 * Wraps a PropertiesPresenterObject and an optional PropertyDescriptor as an
 * ITypeDescriptorContext. Type converters and editors can read these two through Instance and
 * PropertyDescriptor. Container, the change notifications and GetService all throw
 * NotSupportedException.
 */
using System;
using System.ComponentModel;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;

namespace AlvaVio.Framework.UI.Controls
{
    public class AlvaVioPropertyGridContext : ITypeDescriptorContext, IServiceProvider
    {
        readonly PropertiesPresenterObject _instance;
        readonly PropertyDescriptor _descriptor;

        public IContainer Container
        {
            get { throw new NotSupportedException(); }
        }

        public object Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Both change notifications throw instead of returning, so any caller that signals an edit
        /// through this context gets an exception.
        /// </summary>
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

        /// <summary>
        /// Throws for every serviceType, so no service can be resolved through this context.
        /// </summary>
        public object GetService(Type serviceType)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The descriptor defaults to null, so PropertyDescriptor returns null when only the
        /// instance is passed.
        /// </summary>
        public AlvaVioPropertyGridContext(
            PropertiesPresenterObject instance, PropertyDescriptor descriptor = null)
        {
            _instance = instance;
            _descriptor = descriptor;
        }
    }
}

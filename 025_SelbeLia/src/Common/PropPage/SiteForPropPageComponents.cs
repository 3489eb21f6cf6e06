using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace SelbeLia.Common.PropPage
{
    /// <summary>
    /// Site of a component (a PropertyGrid and the object it edits) on a property page. It offers
    /// the grid an IComponentChangeService, so every edit made in the grid marks the page dirty.
    /// </summary>
    public abstract class SiteForPropPageComponentsBase : ISite, IComponentChangeService
    {
        private readonly IContainer _container = new Container();

        public event ComponentEventHandler ComponentAdded;
        public event ComponentEventHandler ComponentAdding;
        public event ComponentChangedEventHandler ComponentChanged;
        public event ComponentChangingEventHandler ComponentChanging;
        public event ComponentEventHandler ComponentRemoved;
        public event ComponentEventHandler ComponentRemoving;
        public event ComponentRenameEventHandler ComponentRename;

        protected abstract void SetDirtyIfInit();

        public virtual object GetService(Type serviceType)
        {
            if (serviceType == typeof(IComponentChangeService))
                return this;
            return null;
        }

        public IComponent Component
        {
            get { return null; }
        }

        public IContainer Container
        {
            get { return _container; }
        }

        public bool DesignMode
        {
            get { return false; }
        }

        public string Name { get; set; }

        public void OnComponentChanged(object component, MemberDescriptor member, object oldValue, object newValue)
        {
            SetDirtyIfInit();
            var handler = ComponentChanged;
            if (handler != null)
                handler(this, new ComponentChangedEventArgs(component, member, oldValue, newValue));
        }

        public void OnComponentChanging(object component, MemberDescriptor member)
        {
            var handler = ComponentChanging;
            if (handler != null)
                handler(this, new ComponentChangingEventArgs(component, member));
        }
    }

    /// <summary>
    /// Site of the components of an <see cref="MSPropPage"/>.
    /// </summary>
    public class SiteForPropPageComponents : SiteForPropPageComponentsBase
    {
        private readonly MSPropPage _propPage;

        public SiteForPropPageComponents(MSPropPage propPage)
        {
            _propPage = propPage;
        }

        protected MSPropPage PropPage
        {
            get { return _propPage; }
        }

        protected override void SetDirtyIfInit()
        {
            _propPage.SetDirtyIfInit();
        }
    }

    /// <summary>
    /// Site for a grid that edits the page's host object: besides the change service it filters
    /// the object's properties through its designer (<see cref="TypeDescriptorFilterService"/>).
    /// </summary>
    public class HostSiteForPropPageComponents : SiteForPropPageComponents
    {
        private readonly TypeDescriptorFilterService _filterService = new TypeDescriptorFilterService();

        public HostSiteForPropPageComponents(MSPropPage propPage)
            : base(propPage)
        {
        }

        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(ITypeDescriptorFilterService))
                return _filterService;
            return base.GetService(serviceType);
        }
    }
}

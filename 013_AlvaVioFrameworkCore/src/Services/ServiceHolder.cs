/*
 * Holds service objects keyed by type for one owner and resolves each request in a fixed order.
 * That order is type substitution, stored instances, creators run lazily, and finally a parent
 * provider. Services can also be reached by a string alias resolved through TypesManager, using
 * the indexers, GetProperty or dynamic member access. A creator's result is stored on first use,
 * so later lookups return the same object. Dispose disposes the stored services that implement
 * IDisposable and empties the store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services
{


	public class ServiceHolder : DynamicObject, IServiceProvider, IDisposable, IEnumerable
    {
		public delegate object ServiceCreatorFunc(object param);
        /// <summary>
        /// One object may be stored under several type keys, which is why GetEnumerator applies
        /// Distinct.
        /// </summary>
        private readonly Dictionary<Type, Object> _services = new Dictionary<Type, object>();
        /// <summary>
        /// Maps a requested type to the type actually looked up; the mapping is applied once, not
        /// followed in a chain.
        /// </summary>
        private readonly Dictionary<Type, Type> _typesSubstitution = new Dictionary<Type, Type>();
        /// <summary>
        /// Each creator is paired with the argument passed to it. A type that is also in _services
        /// is served from _services, because that lookup comes first.
        /// </summary>
        private readonly Dictionary<Type, Pair<ServiceCreatorFunc, object>> _serviceCreators = new Dictionary<Type, Pair<ServiceCreatorFunc, object>>();

		public ServiceHolder()
		{
		}

		public ServiceHolder(IServiceProvider parentServices)
		{
			this.ParentServices = parentServices;
		}

        public IServiceProvider ParentServices { get; set; }

        public InstanceBase Owner;

        public object this[string serviceAlias]
        {
            get
            {
                return this.GetService(TypesManager.Instance.ResolveType(serviceAlias));
            }
        }

        /// <summary>
        /// A find value of "parent", in any letter case, asks the ServiceBase among the stored
        /// services for the aliased service via FindService. If that first stored value is not a
        /// ServiceBase, or nothing is stored, the one-key indexer is used instead.
        /// </summary>
        public object this[string serviceAlias, string find]
        {
            get
            {
                if (!String.IsNullOrEmpty(find))
                {
                    if (find.ToLower() == "parent")
                    {
                        var serviceBase = _services.FirstOrDefault().Value as Services.Base.ServiceBase;
                        if (serviceBase != null)
                        {
                            return serviceBase.Instance.FindService(TypesManager.Instance.ResolveType(serviceAlias), true);
                        }
                    }
                }
                return this[serviceAlias];
            }
        }

        /// <summary>
        /// Throws ArgumentException when the alias resolves to no service or the service type has
        /// no public property with that name.
        /// </summary>
        public object GetProperty(string serviceAlias, string propName)
        {
            object service = this.GetService(TypesManager.Instance.ResolveType(serviceAlias));
            if (service == null) throw new ArgumentException(String.Format("Сервис {0} не найден у {1}", serviceAlias, Owner));
            var serviceType = service.GetType();
            var propInfo = serviceType.GetProperty(propName);
            if (propInfo == null) throw new ArgumentException(String.Format("Свойство {2} не найдено у сервиса {0} элемента {1}", serviceAlias, Owner, propName));
            return propInfo.GetValue(service, null);
        }

        public T GetService<T>()
        {
            return (T)GetService(typeof(T));
        }

        public void AddService(object service)
        {
            AddService(service.GetType(), service);
        }

		/// <summary>
		/// Dictionary.Add throws if a creator is already registered for the same type.
		/// </summary>
		public void AddService(Type serviceType, ServiceCreatorFunc creatorFunc, object param)
		{
			_serviceCreators.Add(serviceType, new Pair<ServiceCreatorFunc, object>(creatorFunc, param));
		}

        public void AddTypeSubstitution(Type serviceType, Type originType)
        {
            _typesSubstitution.Add(serviceType, originType);
        }

		/// <summary>
		/// Null services are rejected, and adding a type that is already present throws from
		/// Dictionary.Add.
		/// </summary>
		public void AddService(Type serviceType, object service)
		{
			if (service == null)
				throw new ArgumentNullException();
			_services.Add(serviceType, service);
		}

        public void RemoveService(Type serviceType)
        {
            _services.Remove(serviceType);
        }

		/// <summary>
		/// The substituted type is used for every later step, including the parent lookup. Example:
		/// with A mapped to B, GetService(A) looks up B locally and then asks ParentServices for B.
		/// A creator that returns null makes AddService throw ArgumentNullException.
		/// </summary>
		public object GetService(Type serviceType)
		{

            Type serviceTypeSoftConstrained;
            if (_typesSubstitution.TryGetValue(serviceType, out serviceTypeSoftConstrained))
            {
                serviceType = serviceTypeSoftConstrained;
            }

            object service;

            if (_services.TryGetValue(serviceType, out service))
            {
                return service;
            }

			Pair<ServiceCreatorFunc, object> creator;

            if (_serviceCreators.TryGetValue(serviceType, out creator))
            {
                var service1 = creator.First(creator.Second);
                AddService(serviceType, service1);
                return service1;
            }

			if (ParentServices != null)
            {
                return ParentServices.GetService(serviceType);
            }
            return null;
		}

        /// <summary>
        /// Creators and type substitutions are kept, so a later GetService for a creator-backed
        /// type runs its creator again.
        /// </summary>
        public void Dispose()
        {
            foreach (var obj in _services)
            {
                var disp = obj.Value as IDisposable;
                if (disp != null)
                    disp.Dispose();
            }
            _services.Clear();
        }

        /// <summary>
        /// Yields each stored object once, even when it is registered under several types. Creators
        /// that have not run yet and parent services are not included.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _services.Values.Distinct().GetEnumerator();
        }

        /// <summary>
        /// Returning false when the service is missing makes the dynamic member access fail instead
        /// of yielding null.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = GetService(TypesManager.Instance.ResolveType(binder.Name));
            return result != null;
        }
	}
}

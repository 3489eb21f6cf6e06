using SoltaRio.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("SoltaRio.Tests")]

namespace SoltaRio.Bus
{
    /// <summary>
    /// Resembles an inversion of control bus where different services are being brokered, registerd, unregistered and communicated with.
    /// <para>this class is a possible extension to client implementation.</para>
    /// </summary>
    public sealed class WinServiceBus : SingletonBase<WinServiceBus, ILocalBus>, IRequestBus, ILocalBus
    {
        /// <summary>
        /// Handlers are held through weak references, so registration alone never keeps a handler
        /// alive; a collected handler is silently skipped on dispatch.
        /// </summary>
        private readonly HashSet<RequestHandlerDescriptor> _commandDescriptors = new HashSet<RequestHandlerDescriptor>();
        private readonly HashSet<RequestResponseHandlerDescriptor> _queryDescriptors = new HashSet<RequestResponseHandlerDescriptor>();

        #region Ctors
        /// <summary>
        /// Delaring a private ctor to prevent creating an instance from the outside (assuming this client implements a singleton, thus inheriting <see cref="SingletonBase"/>)
        /// </summary>
        private WinServiceBus() { }
        #endregion

        #region Public API

        /// <summary>
        /// Registers an instance globally (Hence, inside the entire app domain).
        /// <para>This method registers request/ response message aggregates with cache decoration surpport.</para>
        /// <para>This method registers request/ no response message aggregates with queuing surpport (for overflow protection).</para>
        ///  When ExceptionHandler selected to implement instead of this, then clients need to ensure implmentation of:
        /// - Exceptions handlers
        /// - Commands queuing handler
        /// - Caching handler
        /// </summary>
        /// <param name="handler">An instance where the class type must implement:
        /// - request/ response data contract - <see cref="IRequestResponseHandler{TRequest, TResponse}"/>
        /// - request/ no response data contract -  <see cref="IRequestHandler{TRequest}"/>
        /// - local events from within the app - <see cref="ILocalEventHandler{TLocalEvent}"/>
        /// </param>
        public IDisposable RegisterInstance(object handler)
        {
            // A handler may implement several contracts at once; each closed generic interface
            // becomes its own descriptor.
            var queryDescriptors = handler.GetType().GetInterfaces()
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IRequestResponseHandler<,>))
                .Select(i => new RequestResponseHandlerDescriptor(i.GetGenericArguments()[0], i.GetGenericArguments()[1], handler)).ToArray();

            // Request handlers and local-event handlers share one set and are told apart only by
            // their input type and the interface filter at dispatch.
            var commandDescriptors = handler.GetType().GetInterfaces()
                .Where(i => i.IsGenericType && (i.GetGenericTypeDefinition() == typeof(IRequestHandler<>) || i.GetGenericTypeDefinition() == typeof(ILocalEventHandler<>)))
                .Select(i => new RequestHandlerDescriptor(i.GetGenericArguments()[0], handler)).ToArray();

            // ToArray never returns null, so these checks always pass; an empty array adds
            // nothing.
            if (queryDescriptors != null)
                Array.ForEach(queryDescriptors, h => _queryDescriptors.Add(h));  
            if (commandDescriptors != null)
                Array.ForEach(commandDescriptors, h => _commandDescriptors.Add(h));

            // Disposing the token removes every descriptor for this handler, including ones added
            // by a later registration of the same instance.
            return new RegisterToken(() => UnregisterInstance(handler));
        }

        /// <summary>
        /// Registers a bulk of instances globally (Hence, inside the entire app domain).
        /// <para>This method registers request/ response message aggregates with cache decoration surpport.</para>
        /// <para>This method registers request/ no response message aggregates with queuing surpport (for overflow protection).</para>
        ///  When ExceptionHandler selected to implement instead of this, then clients need to ensure implmentation of:
        /// - Exceptions handlers
        /// - Commands queuing handler
        /// - Caching handler
        /// </summary>
        /// <param name="handlers">Instances where each class type must implement:
        /// - request/ response data contract - <see cref="IRequestResponseHandler{TRequest, TResponse}"/>
        /// - request/ no response data contract -  <see cref="IRequestHandler{TRequest}"/>
        /// - local events from within the app - <see cref="ILocalEventHandler{TLocalEvent}"/>
        /// </param>
        public IDisposable RegisterInstances(object[] handlers)
        {
            // Registration happens eagerly here because of ToArray, so every handler is registered
            // before the combined token is returned.
            var disposeables = handlers.Select(o => RegisterInstance(o)).ToArray();
            return new RegisterToken(() => Array.ForEach(disposeables, disposeable => disposeable.Dispose()));
        }

        /// <summary>
        /// Unregister an instance from the handlers registry.
        /// </summary>
        /// <param name="handler">An instance where the class type must implement:
        /// - request/ response data contract - <see cref="IRequestResponseHandler{TRequest, TResponse}"/>
        /// - request/ no response data contract -  <see cref="IRequestHandler{TRequest}"/>
        /// - local events from within the app - <see cref="ILocalEventHandler{TLocalEvent}"/>
        /// </param>
        public void UnregisterInstance(object handler)
        {
            if (handler == null) { return; }
            // Compares by reference against the weak target; descriptors whose handler was already
            // collected are not removed by this call.
            _queryDescriptors.RemoveWhere(x => x.Reference.Target == handler);
            _commandDescriptors.RemoveWhere(x => x.Reference.Target == handler);
        }

        /// <summary>
        /// Unregister all from the handlers registry
        /// </summary>
        public void UnregisterAll()
        {
            _queryDescriptors.Clear();
            _commandDescriptors.Clear();
        }

        /// <summary>
        /// Transmist Request (BUS command) - Expects a Response
        /// </summary>
        public TResponse HandleRequestResponse<TRequest, TResponse>(TRequest request)
            where TRequest : IWcfRequest
            where TResponse : class, IWcfResponse
        {
            // When several handlers match, only the first one found answers; HashSet order is not
            // defined, so which one wins is not fixed.
            var instance = _queryDescriptors
                .Where(x => x.RequestType == typeof(TRequest) && x.ResponseType == typeof(TResponse) && x.Reference.IsAlive && x.Reference.Target != null)
                .Select(x => x.Reference.Target)
                .OfType<IRequestResponseHandler<TRequest, TResponse>>()
                .FirstOrDefault();

            // Returns null when no live handler is registered for this request and response pair.
            return instance?.HandleRequestResponse(request);
        }


        /// <summary>
        /// Transmist Request (BUS command) / Event = no expected response
        /// </summary>
        public void HandleRequest<TRequest>(TRequest request) where TRequest : IWcfRequest
        {
            // Copied into an array first, so a handler that registers or unregisters during
            // dispatch does not change the set being enumerated.
            var instances = _commandDescriptors
                .Where(x => x.InputType == typeof(TRequest) && x.Reference.IsAlive && x.Reference.Target != null)
                .Select(x => x.Reference.Target)
                .OfType<IRequestHandler<TRequest>>()
                .ToArray();

            foreach (var instance in instances)
                instance.HandleRequest(request);
        }

        /// <summary>
        /// Transmist a Local Event = no expected response
        /// </summary>
        public void HandleLocalEvent<TLocalEvent>(TLocalEvent @event) where TLocalEvent : ILocalEvent
        {
            // Every live handler for the exact event type is called, in order; derived event types
            // do not reach base-type handlers.
            foreach (var instance in _commandDescriptors
                .Where(x => x.InputType == typeof(TLocalEvent) && x.Reference.IsAlive && x.Reference.Target != null)
                .Select(x => x.Reference.Target)
                .OfType<ILocalEventHandler<TLocalEvent>>()
                .ToArray())
                    instance.HandleLocalEvent(@event);
        }
        #endregion

        #region Local Structures
        #region ObjDescriptor
        private class RequestHandlerDescriptor
        {
            public readonly Type InputType;
            public readonly WeakReference Reference;

            public RequestHandlerDescriptor(Type inputType, object handler)
            {
                InputType = inputType;
                Reference = new WeakReference(handler);
            }
        }

        private class RequestResponseHandlerDescriptor
        {
            public readonly Type RequestType;
            public readonly Type ResponseType;
            public readonly WeakReference Reference;

            public RequestResponseHandlerDescriptor(Type requestType, Type responseType, object handler)
            {
                RequestType = requestType;
                ResponseType = responseType;
                Reference = new WeakReference(handler);
            }

        }
        private class RegisterToken : IDisposable
        {
            readonly Action _DisposeDelegate;
            public RegisterToken(Action disposeDelegate) { _DisposeDelegate = disposeDelegate; }
            public void Dispose() { _DisposeDelegate?.Invoke(); }
        }
        #endregion

        #endregion
    }
}

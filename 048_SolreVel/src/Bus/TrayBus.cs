namespace SolreVel.Bus
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using SolreVel.Common;

    /// <summary>
    /// Шина монитора. Зарегистрированные объекты получают сообщения по интерфейсам
    /// IRequestHandler, IResponseHandler и INotificationHandler, которые они реализуют.
    /// </summary>
    public class TrayBus : SingletonBase<TrayBus, ITrayBus>, ITrayBus
    {
        private static readonly Type[] HandlerTypes =
        {
            typeof(IRequestHandler<>), typeof(IResponseHandler<>), typeof(INotificationHandler<>)
        };

        private readonly object _sync = new object();
        private readonly List<object> _instances = new List<object>();

        private TrayBus()
        {
        }

        /// <summary>
        /// Registers the instance; disposing the returned token unregisters it.
        /// </summary>
        public IDisposable RegisterInstance(object instance)
        {
            return RegisterInstances(instance);
        }

        public IDisposable RegisterInstances(params object[] instances)
        {
            var added = instances.Where(x => x != null).ToArray();
            lock (_sync)
            {
                foreach (var instance in added)
                {
                    if (!_instances.Contains(instance)) _instances.Add(instance);
                }
            }

            return new Unregistration(() =>
            {
                lock (_sync)
                {
                    foreach (var instance in added) _instances.Remove(instance);
                }
            });
        }

        public void Raise(object message)
        {
            if (message == null) return;

            object[] instances;
            lock (_sync)
            {
                instances = _instances.ToArray();
            }

            foreach (var instance in instances)
            {
                foreach (var handlerInterface in instance.GetType().GetInterfaces())
                {
                    if (!handlerInterface.IsGenericType || !HandlerTypes.Contains(handlerInterface.GetGenericTypeDefinition())) continue;
                    if (!handlerInterface.GetGenericArguments()[0].IsInstanceOfType(message)) continue;

                    try
                    {
                        handlerInterface.GetMethods()[0].Invoke(instance, new[] { message });
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
        }

        private sealed class Unregistration : IDisposable
        {
            private Action _action;

            public Unregistration(Action action)
            {
                _action = action;
            }

            public void Dispose()
            {
                _action?.Invoke();
                _action = null;
            }
        }
    }
}

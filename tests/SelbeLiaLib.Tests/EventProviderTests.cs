using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLiaLib;

namespace SelbeLiaLib.Tests
{
	/// <summary>
	/// The event providers that turn += / -= on an _I*Events_Event interface into sinks advised on
	/// the source object's connection point (the runtime creates them for its COM objects; here the
	/// container and the connection point are managed).
	/// </summary>
	[TestClass]
	public class EventProviderTests
	{
		private sealed class ConnectionPoint : IConnectionPoint
		{
			public readonly Dictionary<int, object> Sinks = new Dictionary<int, object>();
			private int _nextCookie = 1;

			public void Advise(object pUnkSink, out int pdwCookie)
			{
				pdwCookie = _nextCookie++;
				Sinks.Add(pdwCookie, pUnkSink);
			}

			public void Unadvise(int dwCookie)
			{
				if (!Sinks.Remove(dwCookie))
					throw new ArgumentException("unknown cookie");
			}

			public void GetConnectionInterface(out Guid pIID) { throw new NotSupportedException(); }
			public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { throw new NotSupportedException(); }
			public void EnumConnections(out IEnumConnections ppEnum) { throw new NotSupportedException(); }
		}

		private sealed class Container : IConnectionPointContainer
		{
			public readonly ConnectionPoint Point = new ConnectionPoint();
			public readonly List<Guid> Asked = new List<Guid>();

			public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
			{
				Asked.Add(riid);
				ppCP = Point;
			}

			public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }
		}

		private static T CreateProvider<T>(Container container)
		{
			var type = typeof(T).Assembly.GetType(typeof(T).FullName.Replace("_Event", "_EventProvider"), true);
			return (T)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { container }, null);
		}

		[TestMethod]
		public void HandlersAreAdvisedOnTheSourceInterfaceAndCalledUntilRemoved()
		{
			var container = new Container();
			var events = CreateProvider<_IPoutControlEvents_Event>(container);
			var first = new List<uint>();
			var second = new List<uint>();
			_IPoutControlEvents_ControlEventEventHandler firstHandler = v => first.Add(v);
			_IPoutControlEvents_ControlEventEventHandler secondHandler = v => second.Add(v);

			events.ControlEvent += firstHandler;
			events.ControlEvent += secondHandler;
			Assert.AreEqual(typeof(_IPoutControlEvents).GUID, container.Asked.Single());
			foreach (_IPoutControlEvents sink in container.Point.Sinks.Values.ToList())
				sink.ControlEvent(0xC0);
			CollectionAssert.AreEqual(new uint[] { 0xC0 }, first);
			CollectionAssert.AreEqual(new uint[] { 0xC0 }, second);

			events.ControlEvent -= firstHandler;
			Assert.AreEqual(1, container.Point.Sinks.Count);
			((_IPoutControlEvents)container.Point.Sinks.Values.Single()).ControlEvent(0x08);
			CollectionAssert.AreEqual(new uint[] { 0xC0 }, first);
			CollectionAssert.AreEqual(new uint[] { 0xC0, 0x08 }, second);
		}

		[TestMethod]
		public void DisposeUnadvisesEverySinkStillConnected()
		{
			var container = new Container();
			var events = CreateProvider<_IGroupDataTransferEvents_Event>(container);
			int connected = -1, received = 0;
			events.OnConnect += thisSide => connected = thisSide;
			events.OnDataReceived += () => received++;
			Assert.AreEqual(2, container.Point.Sinks.Count);

			// Each sink answers only the event it was advised for.
			foreach (_IGroupDataTransferEvents sink in container.Point.Sinks.Values)
			{
				sink.OnConnect(1);
				sink.OnDataReceived();
			}
			Assert.AreEqual(1, connected);
			Assert.AreEqual(1, received);

			((IDisposable)events).Dispose();
			Assert.AreEqual(0, container.Point.Sinks.Count);
		}
	}
}

/*
 * Base class for settings objects that serialize themselves field by field through ISerializable.
 * GetObjectData walks the runtime type's fields, and Deserialize copies stored entries back into
 * an object's fields. The OnSerializing and OnSerialized hooks raise BeforeSerialize and
 * AfterSerialize around serialization. All events share one EventHandlerList keyed by private
 * marker objects. Exceptions from the serialize handlers are caught and passed to OnException
 * subscribers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using AlvaVio.Library.Gui;

namespace AlvaVio.Library
{
	public class SerializableSettingsBase : ISerializable
	{
		#region Отработка ошибок
		public delegate void ExceptionEventHandler(object sender, ExceptionEventArgs e);

        /// <summary>
        /// This is the key object for the exception handlers in Events, and NonSerialized keeps it
        /// out of the GetObjectData field walk.
        /// </summary>
        [NonSerialized]
        private readonly object ExceptionEvent = new object();

        public event ExceptionEventHandler OnException
        {
            add
            {
				if (Events == null) Events = new EventHandlerList();
				Events.AddHandler(ExceptionEvent, value);
            }
            remove
            {
				if (Events != null)
					Events.RemoveHandler(ExceptionEvent, value);
            }
        }
		
		virtual public void OnExceptionEvent(ExceptionEventArgs e)
		{
			if (Events == null) Events = new EventHandlerList();
			var handler = (ExceptionEventHandler) Events[ExceptionEvent];
			if (handler != null)
			{
				handler(this, e);
			}
		}
		#endregion
		
		public SerializableSettingsBase()
		{ }
		
		#region Сериализация
		public delegate void SerializeEventHandler(object sender, SerializeEventArgs e);

        /// <summary>
        /// This is the shared store for all three events, created by the first add or raise, so it
        /// stays null while nothing has subscribed.
        /// </summary>
        private EventHandlerList Events;
		private object BeforeSerializeEvent = new object();
		public event SerializeEventHandler BeforeSerialize
        {
			add
            {
				if (Events == null) Events = new EventHandlerList();
				// The key fields are not readonly and are re-created here when null, so AddHandler
				// is never given a null key.
				if (BeforeSerializeEvent == null) BeforeSerializeEvent = new object();
				Events.AddHandler(BeforeSerializeEvent, value);
            }
			remove
            {
				if ((Events != null) && (BeforeSerializeEvent != null))
					Events.RemoveHandler(BeforeSerializeEvent, value);
            }
        }
		
		/// <summary>
		/// Событие перед сериализацией.
		/// </summary>
		virtual public void OnBeforeSerializeEvent(SerializeEventArgs e)
		{
			if (Events == null) Events = new EventHandlerList();
			if (BeforeSerializeEvent == null) BeforeSerializeEvent = new object();
			var handler = (SerializeEventHandler) Events[BeforeSerializeEvent];
			if (handler != null)
			{
				handler(this, e);
			}
		}
		
		/// <summary>
		/// The formatter calls this just before serialization. Any exception from BeforeSerialize
		/// handlers is caught and handed to OnException instead of propagating out of this method.
		/// </summary>
		[OnSerializing()]
		void BeforeSerializeMethod(StreamingContext context)
		{
			try
		    {
		        OnBeforeSerializeEvent(new SerializeEventArgs(this, context));
		    }
		    catch (Exception ex)
		    {
		        OnExceptionEvent(new ExceptionEventArgs(ex));
		    }
		}
		
		private object AfterSerializeEvent = new object();
		public event SerializeEventHandler AfterSerialize
        {
			add
            {
				if (Events == null) Events = new EventHandlerList();
				if (AfterSerializeEvent == null) AfterSerializeEvent = new object();
				Events.AddHandler(AfterSerializeEvent, value);
			}
			remove
            {
				if ((Events != null) && (AfterSerializeEvent != null))
					Events.RemoveHandler(AfterSerializeEvent, value);
			}
        }
		
		/// <summary>
		/// Событие после сериализации.
		/// </summary>
		virtual public void OnAfterSerializeEvent(SerializeEventArgs e)
		{
			if (Events == null) Events = new EventHandlerList();
			if (AfterSerializeEvent == null) AfterSerializeEvent = new object();
			var handler = (SerializeEventHandler) Events[AfterSerializeEvent];
			if (handler != null)
			{
				handler(this, e);
			}
		}
		
		/// <summary>
		/// This runs after serialization with the same exception routing. Its event args carry no
		/// SerializationInfo, so Info is null.
		/// </summary>
		[OnSerialized()]
		void AfterSerializeMethod(StreamingContext context)
		{
			try
		    {
		        OnAfterSerializeEvent(new SerializeEventArgs(this, context));
		    }
		    catch (Exception ex)
		    {
		        OnExceptionEvent(new ExceptionEventArgs(ex));
		    }
		}
		
		#region ISerializable Members
		/// <summary>
		/// Выполняет сериализацию всех полей класса.
		/// </summary>
		/// <param name="info">Сериализатор</param>
		/// <param name="context">Контекст сериализации</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Type type = this.GetType();
			// Gets every instance field, private ones included, of the runtime type and of its base classes
			// below SerializableSettingsBase (whose own fields are left out), and stores each by name; a base
			// class field whose name is already taken by a derived field is skipped.
			var names = new HashSet<string>();
			for (Type t = type; t != null && (t == type || t != typeof(SerializableSettingsBase)); t = t.BaseType)
			{
				foreach (FieldInfo fieldInfo in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// IsNotSerialized skips fields marked NonSerialized. HashSet.Add returns false
					// for a repeated name, which lets the first, most derived field keep the slot.
					// Values are stored as-is, so each one must itself be serializable by the
					// formatter.
					if (!(fieldInfo.IsNotSerialized) && names.Add(fieldInfo.Name))
					{
						info.AddValue(fieldInfo.Name, fieldInfo.GetValue(this));
					}
				}
			}
		}
		
		/// <summary>
		/// Выполняет десериализацию всех полей класса.
		/// </summary>
		/// <param name="obj">Объект, который необходимо заполнить данными из потока</param>
		/// <param name="info">Десериализатор</param>
		/// <param name="context">Контекст десериализации</param>
		public void Deserialize(object obj, SerializationInfo info, StreamingContext context)
		{
			// Each stored entry is written into the field of obj with the same name. Entries with
			// no matching field, or whose field is NonSerialized, are ignored.
			var type = obj.GetType();
			SerializationInfoEnumerator enumerator = info.GetEnumerator();
			while (enumerator.MoveNext())
			{
				var current = enumerator.Current;
				FieldInfo fieldInfo = null;
				// The search goes from the runtime type upward and stops at the first hit, so the
				// most derived field of a name wins, as in GetObjectData. SerializableSettingsBase
				// is searched only when it is the runtime type.
				for (Type t = type; fieldInfo == null && t != null && (t == type || t != typeof(SerializableSettingsBase)); t = t.BaseType)
					fieldInfo = t.GetField(current.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (fieldInfo != null && (!fieldInfo.IsNotSerialized))
				{
					// The stored object is assigned directly, and a value not assignable to the
					// field type makes SetValue throw ArgumentException.
					fieldInfo.SetValue(obj, current.Value);
				}
			}
		}
		#endregion
		#endregion
	}
}

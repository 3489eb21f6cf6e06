/*
 * Event data for the serialize events: the sender, the streaming context and an optional
 * SerializationInfo. The two-argument constructor leaves Info null, as SerializableSettingsBase's
 * hooks use it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace AlvaVio.Library
{
	[ComVisible(true)]
	public class SerializeEventArgs : EventArgs
	{
		public SerializeEventArgs(object sender, SerializationInfo info, StreamingContext context)
		{
			this.Sender = sender;
			this.Info = info;
			this.Context = context;
		}
		
		public SerializeEventArgs(object sender, StreamingContext context)
		{
			Sender = sender;
			Info = null;
			Context = context;
		}

        public StreamingContext Context { get; set; }

        public SerializationInfo Info { get; set; }

        public object Sender { get; set; }
	}
}

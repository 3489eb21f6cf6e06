/*
 * Connects .NET delegates to a COM object's ControlEvent notifications through the
 * connection-point protocol. The constructor only stores the object as a connection-point
 * container, and the first add_ControlEvent calls Init to look up the connection point and create
 * the sink list. Each added handler gets its own sink helper, advised on that point, whose cookie
 * is kept for unadvising. Removing the last sink releases the connection point and clears the
 * list, so a later add goes through Init again.
 */
#pragma warning disable 1591

namespace SelbeLiaLib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    internal sealed partial class _IPoutControlEvents_EventProvider : _IPoutControlEvents_Event, IDisposable
    {
        
        private IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// One sink helper per added handler, in the order they were added; null before the first
        /// add and after the last remove.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// Null until the first add and again after the last remove, which is how add_ControlEvent
        /// knows to call Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        
        private void Init()
        {
            IConnectionPoint pCP = null;
            Guid tmp = new Guid(new byte[] {
                        128,
                        127,
                        12,
                        187,
                        78,
                        65,
                        212,
                        17,
                        172,
                        53,
                        244,
                        154,
                        175,
                        122,
                        95,
                        16});
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out pCP);
            this.m_ConnectionPoint = ((IConnectionPoint)(pCP));
            this.m_aEventSinkHelpers = new ArrayList();
        }
        
        public void add_ControlEvent(_IPoutControlEvents_ControlEventEventHandler eventHandler)
        {
            lock(this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IPoutControlEvents_SinkHelper pSink = new _IPoutControlEvents_SinkHelper();
                int pdwCookie = 0;
                // Advise returns the cookie that Unadvise needs later, so it is stored on the sink
                // next to its delegate.
                this.m_ConnectionPoint.Advise(pSink, out pdwCookie);
                pSink.m_dwCookie = pdwCookie;
                pSink.m_ControlEventDelegate = eventHandler;
                this.m_aEventSinkHelpers.Add(pSink);
            }
        }
        
        public void remove_ControlEvent(_IPoutControlEvents_ControlEventEventHandler eventHandler)
        {
            lock(this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int i = 0;
                    if ((0 < count))
                    {
                        do
                        {
                            _IPoutControlEvents_SinkHelper sinkHelper = ((_IPoutControlEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                            // Matching uses delegate equality and stops at the first match, so a
                            // handler added twice needs two removes, and a handler that was never
                            // added leaves everything unchanged.
                            if (((sinkHelper.m_ControlEventDelegate != null) 
                                        && sinkHelper.m_ControlEventDelegate.Equals(eventHandler)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(i);
                                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                // count is the size before RemoveAt: with count 3 one sink goes
                                // and the point stays, while count 1 means the list is now empty.
                                if ((1 < count))
                                {
                                    break;
                                }
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            i = (i + 1);
                        }
                        while ((i < count));
                    }
                }
            }
        }
        
        public _IPoutControlEvents_EventProvider(object obj)
        {
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(obj));
        }
        
        public void Dispose()
        {
            this.Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
}

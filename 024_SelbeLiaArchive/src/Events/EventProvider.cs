/*
 * Runs archive event read requests as a cycle worker and reports each request's progress through
 * its SetState calls. Other threads call AddRequest, ClearRequest and ClearRequests, which only
 * touch staging lists under locks and raise a volatile reset flag. Each Update first applies
 * queued removals and merges staged requests into the active list. It then creates enumerators
 * once per request and reads one portion from every enumerator. Finally it removes finished
 * requests and marks them Completed. Update clears the reset flag when it starts, and while the
 * flag is up the current pass stops creating enumerators and breaks every request.
 */
using System;
using System.Collections.Generic;
using SelbeLia.Archive.Events.Reading;
using SelbeLia.Archive.Events.Requests;
using SelbeLia.Hlp.Events;
using SelbeLia.Cycles;

using AlvaVio.Library;

namespace SelbeLia.Archive.Events
{
    //--------------------------------------------------------------------------
    // Выдает запрос архивных данных в цикле исполнения.
    //--------------------------------------------------------------------------
    public class EventProvider : IWorker
    {
        //----------------------------------------------------------------------
        protected readonly EventServer _server;
        /// <summary>
        /// Volatile so that a flag set on a caller thread is seen by the loops of a pass that is
        /// already running; because Update clears it at the start, a clear only cuts short the pass
        /// it lands in.
        /// </summary>
        private volatile bool _isResetting;

        //----------------------------------------------------------------------
        public EventProvider(EventServer server)
        {
            _server = server;
        }
        public RTCycle RTCycle { get; set; }
        public EventServer Server { get { return _server; } }

        /// <summary>
        /// The request is only staged here; it joins the active list on the next Update, where it
        /// replaces an active request with the same non-null ID.
        /// </summary>
        public virtual void AddRequest(EventRequest request)
        {
            lock (_addobject)
            {
                RequestToAdd.Add(request);
            }
        }

        /// <summary>
        /// Drops the staged requests with this ID and raises the reset flag so the current pass
        /// stops; the request with this ID is removed on the next Update.
        /// </summary>
        public void ClearRequest(string ID)
        {
            // Both clear methods take _addobject and then _clearobject; Update takes each of them
            // on its own and never holds both at once.
            lock (_addobject)
            {
                lock (_clearobject)
                {
                    RequestsToClear.Add(ID);
                }
                // A staged request with this ID will not be started, so it is dropped silently
                // without a state change.
                RequestToAdd.RemoveAll(r => r.ID == ID);
            }
            // Set after the locks are released; the running pass notices it at its next flag
            // check.
            _isResetting = true;
        }


        /// <summary>
        /// Matching is by substring, so sender "grid" selects the IDs "grid1" and "mygrid". Active
        /// matches are queued and marked Removed on the next Update, while staged matches are
        /// dropped with no state change.
        /// </summary>
        public void ClearRequests(string sender)
        {
            lock (_addobject)
            {
                lock (_clearobject)
                {
                    // Reads _requests from the caller thread; the cycle thread only changes it
                    // in Update while holding one of these two locks.
                    foreach (EventRequest req in _requests)
                    {
                        // Requests with a null ID never match.
                        if (req.ID != null && req.ID.Contains(sender))
                            RequestsToClear.Add(req.ID);
                    }
                }
                //  Clear waiting requests
                List<EventRequest> Temp = new List<EventRequest>();
                foreach (EventRequest req in RequestToAdd)
                {
                    if (req.ID != null && req.ID.Contains(sender))
                        Temp.Add(req);
                }
                foreach (EventRequest req in Temp)
                {
                    RequestToAdd.Remove(req);
                }
            }
            _isResetting = true;
        }

        /// <summary>
        /// The active requests in arrival order. A request replaced by ID keeps its node, so it
        /// also keeps its place in the order.
        /// </summary>
        private readonly LinkedList<EventRequest> _requests = new LinkedList<EventRequest>();
        private readonly object _addobject = new object();
        /// <summary>
        /// Requests staged by AddRequest and moved into _requests by Update; guarded by _addobject.
        /// </summary>
        private readonly List<EventRequest> RequestToAdd = new List<EventRequest>();
        private readonly object _clearobject = new object();
        /// <summary>
        /// IDs waiting for removal on the next Update; guarded by _clearobject.
        /// </summary>
        private readonly List<string> RequestsToClear = new List<string>();

        //----------------------------------------------------------------------
        public void CreateEnumerators(EventRequest request)
        {
            // A request without Filt gets no enumerators. Update still marks it initialized,
            // ProcessRequest raises DataStart and then DataEnd with empty lists, and it completes
            // in the same pass.
            if (request.Filt == null)
                return;

            bool getfromBegin = false;
            bool getfromEnd = false;

            // Each direction value sets one or both flags, and any other value sets neither. With
            // С_начала_и_конца and 3 pairs, the request gets 6 enumerators: a forward one and then
            // an inverse one per pair.
            switch (request.Direction)
            {
                case EventRequestDirection.С_начала:
                    getfromBegin = true;
                    break;
                case EventRequestDirection.С_конца:
                    getfromEnd = true;
                    break;
                case EventRequestDirection.С_начала_и_конца:
                    getfromEnd = true;
                    getfromBegin = true;
                    break;
            }

            foreach (RequestPair pair in request.Filt.ToArray())
            {
                // Stops adding enumerators for the rest of the pairs; the ones already added stay
                // on the request.
                if (_isResetting)
                    break;
                // If creation throws for a pair, the error is swallowed and the loop moves on to
                // the next pair. If the forward enumerator was added and the inverse one throws,
                // only the forward one is kept.
                try
                {
                    if (getfromBegin)
                        request.Enumerators.Add(
                            _server.CreateEnumerator(pair.Item, pair.Filter, false));
                    if (getfromEnd)
                        request.Enumerators.Add(
                            _server.CreateEnumerator(pair.Item, pair.Filter, true));
                }
                catch
                {
                }
            }
        }

        //----------------------------------------------------------------------
        public bool Update()
        {
            // A clear that arrived between passes is applied by the removal step below, so it must
            // not also abort this pass.
            _isResetting = false;
            lock (_clearobject)
            {
                // Each queued ID removes only the first active request with that ID. IDs with no
                // active match are discarded by the Clear below.
                foreach (string requestID in RequestsToClear)
                {
                    EventRequest req = null;
                    { 
                        foreach (EventRequest r in _requests)
                            if (r.ID == requestID)
                            {
                                req = r;
                                break;
                            }
                    }
                    if (req != null)
                    {
                        req.SetState(EventRequestState.Removed);
                        _requests.Remove(req);
                    }
                }
                RequestsToClear.Clear();
            }
            // When a staged request's ID matches an active one, the old request is marked Removed
            // and the new one takes over its node, dropping the old enumerators. If two staged
            // requests share an ID, the second one replaces the first in the same pass.
            lock (_addobject)
            {
                foreach (EventRequest req in RequestToAdd)
                {
                    bool found = false;
                    if (req.ID != null)
                    {
                        for (LinkedListNode<EventRequest> current = _requests.First; current != null; current = current.Next)
                        {
                            if (current.Value.ID == req.ID)
                            {
                                current.Value.SetState(EventRequestState.Removed);
                                current.Value = req;
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found)
                        _requests.AddLast(req);
                }
                RequestToAdd.Clear();
            }

            // Enumerators are created once per request. initialized is set even when
            // CreateEnumerators stopped early on a reset.
            foreach (EventRequest req in _requests)
            {
                if (_isResetting)
                    break;
                if (!req.initialized)
                {
                    CreateEnumerators(req);
                    req.initialized = true;
                }
            }

            // Once the flag is up, every remaining request is broken instead of being read, and
            // the step below completes it.
            foreach (EventRequest req in _requests)
            {
                if (_isResetting)
                    req.Break = true;
                else
                    ProcessRequest(req);
            }

            // A request is finished when it is initialized and has no enumerators left, or when it
            // was broken.
            List<EventRequest> completed = new List<EventRequest>();
            foreach (EventRequest req in _requests)
            {
                if ((req.Enumerators.Count == 0 && req.initialized) || req.Break)
                    completed.Add(req);
            }


            // Removal holds _addobject because ClearRequests enumerates _requests under that lock.
            lock (_addobject)
            {
                foreach (EventRequest req in completed)
                {
                    _requests.Remove(req);
                }
            }
            foreach (EventRequest req in completed)
                req.SetState(EventRequestState.Completed);

            // The result is true on every path.
            return true;
        }

        private void ProcessRequest(EventRequest request)
        {
            // Each enumerator is asked for up to MessagePortion records, capped by what the
            // request still needs, and never fewer than 1. With a portion of 100, Count 250 and
            // MessageCount 200, count is 50. If two enumerators each return 50 records,
            // MessageCount reaches 300.
            int count = EventServer.MessagePortion;
            if (request.MessageCount + count > request.Count)
                count = request.Count - request.MessageCount;
            if (count < 1)
                count = 1;
            List<EventEnumeratorBase> delenumerators = new List<EventEnumeratorBase>();
            List<EventRec> eventList = new List<EventRec>();
            foreach (EventEnumeratorBase nextenum in request.Enumerators)
            {
                if (_isResetting)
                {
                    delenumerators.Add(nextenum);
                    continue;
                }
                List<EventRec> nextrecs = nextenum.Next(count);
                eventList.AddRange(nextrecs);
                // An enumerator that returns fewer records than asked is treated as exhausted; it
                // is removed after the loop, since the list cannot change during foreach.
                if (nextrecs.Count != count)
                {
                    delenumerators.Add(nextenum);
                }
            }
            foreach (EventEnumeratorBase delenum in delenumerators)
                request.Enumerators.Remove(delenum);
            // On the first portion the same list is sent twice: first as DataStart, then as
            // DataPortion or DataEnd below.
            if (request.MessageCount == 0)
                request.SetState(EventRequestState.DataStart, eventList);
            request.MessageCount += eventList.Count;

            //чтобы в последней порции был признак конца данных
            if (request.Enumerators.Count == 0 || request.MessageCount >= request.Count)
            {
                // Clearing the enumerators lets Update complete the request in this same pass,
                // even if some enumerators still had data.
                request.SetState(EventRequestState.DataEnd, eventList);
                request.Enumerators.Clear();
            }
            else
                request.SetState(EventRequestState.DataPortion, eventList);
        }
    }
}

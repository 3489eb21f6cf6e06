/*
 * Provides list and items controls that can defer per-item container preparation and clearing to
 * the dispatcher, so long lists fill in at low priority instead of blocking a layout pass.
 * Deferral needs the instance's Async flag plus a global condition: ProjectEditorSettings UseAsync
 * for the list view, list box and AsyncItemsControl, and more than 50 items for
 * CachingAsyncItemsControl. In Delayed mode, a burst of preparations runs synchronously for its
 * first 200 ms and is queued after that. A burst ends after a gap longer than 400 ms, measured by
 * two static stopwatches. The list view and list box use AsyncItemsControl's stopwatches and
 * spans, so those three control types share one burst; CachingAsyncItemsControl keeps its own.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using AlvaVio.Framework.UI.Settings;

namespace AlvaVio.Framework.UI.Controls.AsyncControls
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Threading;

	/// <summary>
	/// Async is off by default, so the control behaves like a plain ListView until it is set.
	/// </summary>
	public class AsyncListViewControl: ListView
	{
		public AsyncListViewControl()
		{
            FocusVisualStyle = null;
			Async = false;
		    LoadPriority = DispatcherPriority.Background;
		    ClearPriority = DispatcherPriority.SystemIdle;
		}


        public bool Async { get; set; }
        public bool Delayed { get; set; }

        public DispatcherPriority LoadPriority { get; set; }
        public DispatcherPriority ClearPriority { get; set; }
        
		/// <summary>
		/// With both switches on, cleanup is queued at ClearPriority (SystemIdle by default), after
		/// most other pending work.
		/// </summary>
		protected override void ClearContainerForItemOverride(DependencyObject element, object item)
		{
			if (Async && ProjectEditorSettings.Instance.UseAsync)
		        Dispatcher.BeginInvoke(ClearPriority, new Action(() => base.ClearContainerForItemOverride(element, item)));
            else
                base.ClearContainerForItemOverride(element, item);
		}

		/// <summary>
		/// In non-delayed async mode, every container is queued at LoadPriority, so items appear
		/// after the current pass. In delayed mode, suppose a call comes after 500 ms of quiet:
		/// LastClickWatch is above 400 ms, so Watch is reset and restarted, and the container is
		/// prepared synchronously. After about 200 ms of steady calls, Watch exceeds AsyncSpan and
		/// later containers are queued.
		/// </summary>
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			if (Async && ProjectEditorSettings.Instance.UseAsync)
			{
				if (!Delayed)
				{
                    Dispatcher.BeginInvoke(LoadPriority, new Action(() => base.PrepareContainerForItemOverride(element, item)));
					return;
				}

				// A gap longer than CancelAsync since the last preparation begins a new burst.
				if (AsyncItemsControl.LastClickWatch.Elapsed > AsyncItemsControl.CancelAsync)
					AsyncItemsControl.Watch.Reset();
				if (!AsyncItemsControl.Watch.IsRunning)
					AsyncItemsControl.Watch.Start();
				
				// Reset stops the watch and zeroes it, so the Start below always runs, and the
				// watch then measures the time since this call.
				AsyncItemsControl.LastClickWatch.Reset();
				if (!AsyncItemsControl.LastClickWatch.IsRunning)
					AsyncItemsControl.LastClickWatch.Start();
				
				if (AsyncItemsControl.Watch.Elapsed > AsyncItemsControl.AsyncSpan)
                    Dispatcher.BeginInvoke(LoadPriority, new Action(() => base.PrepareContainerForItemOverride(element, item)));
                else
                    base.PrepareContainerForItemOverride(element, item);
			}
			else
				base.PrepareContainerForItemOverride(element, item);
		}
    }


    /// <summary>
    /// Uses the same logic and the same shared stopwatches as AsyncListViewControl, applied to a
    /// ListBox.
    /// </summary>
    public class AsyncListBoxControl: ListBox
    {
        public AsyncListBoxControl()
        {
            FocusVisualStyle = null;
            Async = false;
            LoadPriority = DispatcherPriority.Background;
            ClearPriority = DispatcherPriority.SystemIdle;
        }

        public bool Async { get; set; }
        public bool Delayed { get; set; }

        public DispatcherPriority LoadPriority { get; set; }
        public DispatcherPriority ClearPriority { get; set; }

		protected override void ClearContainerForItemOverride(DependencyObject element, object item)
		{
			if (Async && ProjectEditorSettings.Instance.UseAsync)
		        Dispatcher.BeginInvoke(ClearPriority, new Action(() => base.ClearContainerForItemOverride(element, item)));
            else
                base.ClearContainerForItemOverride(element, item);
		}

		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			if (Async && ProjectEditorSettings.Instance.UseAsync)
			{
				if (!Delayed)
				{
                    Dispatcher.BeginInvoke(LoadPriority, new Action(() => base.PrepareContainerForItemOverride(element, item)));
					return;
				}

				if (AsyncItemsControl.LastClickWatch.Elapsed > AsyncItemsControl.CancelAsync)
					AsyncItemsControl.Watch.Reset();
				if (!AsyncItemsControl.Watch.IsRunning)
					AsyncItemsControl.Watch.Start();
				
				AsyncItemsControl.LastClickWatch.Reset();
				if (!AsyncItemsControl.LastClickWatch.IsRunning)
					AsyncItemsControl.LastClickWatch.Start();
				
				if (AsyncItemsControl.Watch.Elapsed > AsyncItemsControl.AsyncSpan)
                    Dispatcher.BeginInvoke(LoadPriority, new Action(() => base.PrepareContainerForItemOverride(element, item)));
                else
                    base.PrepareContainerForItemOverride(element, item);
			}
			else
				base.PrepareContainerForItemOverride(element, item);
		}
    }

    /// <summary>
    /// Adds nothing to ItemsControl; it is the common base of the two items controls below.
    /// </summary>
    public class CachingItemsControl: ItemsControl
    {
        public CachingItemsControl() : base()
        {
        }
    }

    public class AsyncItemsControl: CachingItemsControl
    {
        public const DispatcherPriority DefaultLoadPriority = DispatcherPriority.Background;
        public const DispatcherPriority DefaultClearPriority = DispatcherPriority.SystemIdle;
        public const bool DefaultAsync = false;


        /// <summary>
        /// These are public static fields, so a change affects every list view, list box and
        /// AsyncItemsControl.
        /// </summary>
        public static TimeSpan AsyncSpan = TimeSpan.FromMilliseconds(200);
        public static TimeSpan CancelAsync = TimeSpan.FromMilliseconds(400);
        public static Stopwatch Watch = new Stopwatch();
        public static Stopwatch LastClickWatch = new Stopwatch();

        public AsyncItemsControl()
        {
            FocusVisualStyle = null;
            Async = DefaultAsync;
			AsyncClear = false;
            LoadPriority = DefaultLoadPriority;
			ClearPriority = DefaultClearPriority;
        }

        public bool Async { get; set; }
        public bool AsyncClear { get; set; }
        public bool Delayed { get; set; }

        bool GlobalAsync => ProjectEditorSettings.Instance.UseAsync;

        public DispatcherPriority LoadPriority { get; set; }
        public DispatcherPriority ClearPriority { get; set; }

        /// <summary>
        /// Clearing is deferred when either flag is true, whereas preparing needs both, so with
        /// UseAsync on, cleanup is queued even if AsyncClear is false.
        /// </summary>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            if (AsyncClear || GlobalAsync)
                Dispatcher.BeginInvoke(ClearPriority, new Action(() => base.ClearContainerForItemOverride(element, item)));
            else
                base.ClearContainerForItemOverride(element, item);
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            if (Async && GlobalAsync)
            {
                if (!Delayed)
                {
                    Dispatcher.BeginInvoke(LoadPriority, new Action(() => base.PrepareContainerForItemOverride(element, item)));
                    return;
                }

                if (LastClickWatch.Elapsed > CancelAsync)
                    Watch.Reset();
                if (!Watch.IsRunning)
                    Watch.Start();

                LastClickWatch.Reset();
                if (!LastClickWatch.IsRunning)
                    LastClickWatch.Start();

                if (Watch.Elapsed > AsyncSpan)
                    Dispatcher.BeginInvoke(LoadPriority, new Action(() => base.PrepareContainerForItemOverride(element, item)));
                else
                    base.PrepareContainerForItemOverride(element, item);
            }
            else
                base.PrepareContainerForItemOverride(element, item);
        }
    }

    /// <summary>
    /// Like AsyncItemsControl, but its global condition depends on item count and it has its own
    /// timers.
    /// </summary>
    public class CachingAsyncItemsControl : CachingItemsControl
    {
        public const DispatcherPriority DefaultLoadPriority = DispatcherPriority.Background;
        public const DispatcherPriority DefaultClearPriority = DispatcherPriority.SystemIdle;
        public const bool DefaultAsync = false;

        public static TimeSpan AsyncSpan = TimeSpan.FromMilliseconds(200);

        public static TimeSpan CancelAsync = TimeSpan.FromMilliseconds(400);

        public static Stopwatch Watch = new Stopwatch();

        public static Stopwatch LastClickWatch = new Stopwatch();

        const int LengthBeforeAsync = 50;

        public CachingAsyncItemsControl()
        {
            FocusVisualStyle = null;
            Async = DefaultAsync;
            AsyncClear = false;
            LoadPriority = DefaultLoadPriority;
            ClearPriority = DefaultClearPriority;
        }

        public bool Async { get; set; }
        public bool AsyncClear { get; set; }
        public bool Delayed { get; set; }

        /// <summary>
        /// For example, 50 items keep every operation synchronous, while 51 allow deferral.
        /// </summary>
        bool GlobalAsync => Items != null && Items.Count > LengthBeforeAsync;

        public DispatcherPriority LoadPriority { get; set; }
        public DispatcherPriority ClearPriority { get; set; }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            // Unlike AsyncItemsControl, clearing is deferred only when AsyncClear and the
            // item-count condition are both true.
            if (AsyncClear && GlobalAsync)
                Dispatcher.BeginInvoke(ClearPriority, new Action(() => base.ClearContainerForItemOverride(element, item)));
            else
                base.ClearContainerForItemOverride(element, item);
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            if (Async && GlobalAsync)
            {
                if (!Delayed)
                {
                    Dispatcher.BeginInvoke(LoadPriority, new Action(() => base.PrepareContainerForItemOverride(element, item)));
                    return;
                }

                if (LastClickWatch.Elapsed > CancelAsync)
                    Watch.Reset();
                if (!Watch.IsRunning)
                    Watch.Start();

                LastClickWatch.Reset();
                if (!LastClickWatch.IsRunning)
                    LastClickWatch.Start();

                if (Watch.Elapsed > AsyncSpan)
                    Dispatcher.BeginInvoke(LoadPriority, new Action(() => base.PrepareContainerForItemOverride(element, item)));
                else
                    base.PrepareContainerForItemOverride(element, item);
            }
            else
                base.PrepareContainerForItemOverride(element, item);
        }
    }
}

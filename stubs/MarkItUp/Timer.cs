// Stand-in for MarkItUp's Timer web control (MarkItUp.WebControls, not served by NuGet): only what the
// web client's main page calls. While MaxTicks is above zero, the page it is rendered on posts back to it
// after Interval milliseconds, and the postback raises Elapsed; MaxTicks -1 stops it. Each page sent arms
// the next tick.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Web.UI;

namespace MarkItUp.WebControls
{
    public delegate void TimerElapsedEventHandler(object sender, TimerElapsedEventArgs e);

    public class TimerElapsedEventArgs : EventArgs
    {
    }

    [DefaultEvent("Elapsed")]
    public class Timer : Control, IPostBackEventHandler
    {
        public event TimerElapsedEventHandler Elapsed;

        /// <summary>Milliseconds from the page's load in the browser to the postback.</summary>
        public int Interval
        {
            get { object value = ViewState["Interval"]; return value == null ? 1000 : (int)value; }
            set { ViewState["Interval"] = value; }
        }

        /// <summary>Above zero the timer runs; -1 (the default) stops it.</summary>
        public int MaxTicks
        {
            get { object value = ViewState["MaxTicks"]; return value == null ? -1 : (int)value; }
            set { ViewState["MaxTicks"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (MaxTicks > 0)
            {
                string postBack = Page.ClientScript.GetPostBackEventReference(this, "Elapsed");
                string script = string.Format(CultureInfo.InvariantCulture, "setTimeout(function() {{ {0}; }}, {1});", postBack, Interval);
                Page.ClientScript.RegisterStartupScript(typeof(Timer), UniqueID, script, true);
            }
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            if (Elapsed != null)
                Elapsed(this, new TimerElapsedEventArgs());
        }
    }
}

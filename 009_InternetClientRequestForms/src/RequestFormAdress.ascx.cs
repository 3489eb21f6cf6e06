/*
 * Interval request form: it fills a drop-down with the available intervals on first load and, on
 * save, writes the chosen value into an IntervalContentRequest.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BusinessLogic;
using BusinessLogic.Request;

namespace InternetClient.RequestForms {
public class RequestForms_IntervalRequestControl : RequestForm {
	protected DropDownList DropDownList1;
	protected System.Web.Profile.DefaultProfile Profile { get { return (System.Web.Profile.DefaultProfile)Context.Profile; } }
	protected InternetClient.Global ApplicationInstance { get { return (InternetClient.Global)Context.ApplicationInstance; } }
	protected void Page_Load(object sender, EventArgs e) {
		// Binds only while MyIsPostBack is false, so a later rebind does not reset the user's
		// selection.
		if(!MyIsPostBack) {
			DropDownList1.DataSource = MyConsts.Intervals;
			DropDownList1.DataBind();
		}
	}

	public override void SaveTo(ContentRequest request) {
		// Any other request type is left untouched, since only IntervalContentRequest has an
		// Interval to set.
		if(request is IntervalContentRequest)
			((IntervalContentRequest)request).Interval = DropDownList1.SelectedValue;
	}
	
	protected override void OnInit(EventArgs e) {
		InitializeComponent();
		base.OnInit(e);
	}
	
	private void InitializeComponent() { }
}
}

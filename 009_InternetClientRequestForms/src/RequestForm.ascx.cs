/*
 * Base user control for request forms: subclasses override SaveTo to copy their inputs into a
 * ContentRequest, and GetPathToRequestForm maps a request type to the path of the control to load.
 */
using System;
using System.Web;
using BusinessLogic;
using BusinessLogic.Request;

namespace InternetClient.RequestForms
{
public class RequestForm : System.Web.UI.UserControl
{
    protected System.Web.Profile.DefaultProfile Profile { get { return (System.Web.Profile.DefaultProfile)Context.Profile; } }
	protected InternetClient.Global ApplicationInstance { get { return (InternetClient.Global)Context.ApplicationInstance; } }
    
    protected void Page_Load(object sender, EventArgs e)
    {
    }
    
    protected override void OnInit(EventArgs e)
    {
        InitializeComponent();
        base.OnInit(e);
    }
    
    private void InitializeComponent()
    {
    }

    /// <summary>
    /// A no-op here, so a form that does not override it leaves the request unchanged.
    /// </summary>
    public virtual void SaveTo(ContentRequest request)
    {
    }
    
    /// <summary>
    /// Stays false until a caller sets it; subclasses check this flag rather than Page.IsPostBack.
    /// </summary>
    private bool _isPostBask; public bool MyIsPostBack { get { return _isPostBask; } set { _isPostBask = value; } }

    public static string GetPathToRequestForm(Type contentRequestType)
    {
        // The table is rebuilt on each call and matched by exact type, so a subclass of a listed
        // type is not found.
        System.Collections.Hashtable pathesToRequestForms = new System.Collections.Hashtable();
        pathesToRequestForms.Add(typeof(ContentRequest), MyConsts.PathToRequestFormControl);
        pathesToRequestForms.Add(typeof(ReportRequest), MyConsts.PathToRequestFormControl);
        pathesToRequestForms.Add(typeof(IntervalContentRequest), MyConsts.PathToIntervalRequestFormControl);
        
        string pathToRequestForm = (string)pathesToRequestForms[contentRequestType];
        // Hashtable gives null for a missing key, so an unmapped type throws an Exception naming
        // that type.
        if(pathToRequestForm == null)
        {
            throw new Exception("Не могу вернуть путь к RequestForm для типа: " + contentRequestType.ToString());
        }
        return pathToRequestForm;
    }
}
}

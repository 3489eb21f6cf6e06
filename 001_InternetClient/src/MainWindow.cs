/*
 * Abstract page that HtmlContent casts its panel's page to when it sets Styles.
 */
using System.Web.UI;

namespace InternetClient
{
		public abstract class MainWindow : System.Web.UI.Page
		{
            public abstract void UpdatePanel();
			public abstract string Styles { get; set; }
			public abstract string Charset { get; }
		}
}

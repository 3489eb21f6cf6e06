/*
 * Application hooks for the web client: on start it sets up logging and registers a cleaner for
 * the temp image folder, and when a session ends it logs out the stored session object.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;

namespace InternetClient
{
	public class Global : System.Web.HttpApplication
	{
		private IContainer components;

		public Global()
		{
			InitializeComponent();
		}

		protected void Application_Start(Object sender, EventArgs e)
		{
			// If initializing with the log file throws for any reason, the plain initialization is
			// used instead, so start-up continues.
			try
			{
				AlvaVio.Library.ApplicationHlp.InitializeASPNet(MyConsts.LogFileName);
			}
			catch
			{
				AlvaVio.Library.ApplicationHlp.Initialize();
			}


			string pathToTempImage = Server.MapPath(MyConsts.TempImageFolder);
			// Stored in application state under "FolderCleaner", given the absolute temp folder
			// path and the five-minute keep time.
			Application[MyConsts.FolderCleaner] = new BusinessLogic.FolderCleaner(pathToTempImage, MyConsts.TimeOfKeapingFileInTempFolder);
		}

		protected void Session_Start(Object sender, EventArgs e)
		{
		}

		protected void Application_BeginRequest(Object sender, EventArgs e)
		{
		}

		protected void Application_EndRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_Error(Object sender, EventArgs e)
		{

		}

		protected void Session_End(Object sender, EventArgs e)
		{
			BusinessLogic.SelbeLiaSession session = (BusinessLogic.SelbeLiaSession)Session[MyConsts.ScadaSession];
			if (session != null)
				session.Logout();
		}

		protected void Application_End(Object sender, EventArgs e)
		{

		}
		#region Web Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		public override void Dispose()
		{
			base.Dispose();
		}
	}
}

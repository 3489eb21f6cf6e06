/*
 * Sets up a shared WPF Application and window on first use, and can pump pending dispatcher work
 * from inside a running handler.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace AlvaVio.Library
{
	public static class MainWPF
	{
		private static readonly DispatcherOperationCallback exitFrameCallback =
			new DispatcherOperationCallback(ExitFrame);

		public static Application CurrentWPFApplication { get; set; }
		public static Window MainWindow;

		public static WindowStyles WindowStyle = WindowStyles.XP;
		static MainWPF()
		{

			// WPF allows only one Application per AppDomain, so an existing one is reused.
			CurrentWPFApplication = Application.Current != null ? Application.Current : new Application();

			// Each unhandled dispatcher exception is logged and marked handled, so the message
			// loop keeps running.
			CurrentWPFApplication.DispatcherUnhandledException += CurrentWPFApplication_DispatcherUnhandledException;

			MainWindow = new Window();
		}

		private static void CurrentWPFApplication_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			TimedTrace.WriteException(false, e.Exception);
			e.Handled = true;
		}

		public static void DoEvents()
		{
			DispatcherFrame frame = new DispatcherFrame();
			// The exit callback is queued at Background priority, below input and rendering. The
			// nested frame therefore processes that pending work before it stops. If the frame
			// ends some other way, the queued exit is aborted.
			DispatcherOperation exitOp = Dispatcher.CurrentDispatcher.BeginInvoke(
				DispatcherPriority.Background, exitFrameCallback, frame);
			Dispatcher.PushFrame(frame);
			if (exitOp.Status != DispatcherOperationStatus.Completed)
			{
				exitOp.Abort();
			}
		}

		private static object ExitFrame(object state)
		{
			DispatcherFrame frame = state as DispatcherFrame;
			if (frame != null)
				frame.Continue = false;
			return null;
		}

	}
}

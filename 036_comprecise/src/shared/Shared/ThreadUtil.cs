using System.Threading;

namespace com.precise.shared.Shared
{
	/// <summary>
	/// Thread helpers.
	/// </summary>
	public class ThreadUtil
	{
		/// <summary>
		/// Create a thread with GUI thread mode, and start it automatically
		/// (Could be an alternative to Application.DoEvents() when needed)
		/// </summary>
		/// <param name="startFunction">name of a function (e.g. t = new Thread(new ThreadStart(dowork));)</param>
		public static void GuiThreadStart(ThreadStart startFunction)
		{
			Thread newThread = new Thread(startFunction);
			// STA is set before Start, because the apartment state cannot be changed once the
			// thread runs.
			newThread.SetApartmentState(ApartmentState.STA);
			newThread.Start();
		}
	}
}

using System;
using System.IO;
using Alvovio.APM.I4DotNet.Collector.Protocol;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

namespace Alvovio.APM.I4DotNet.Collector.Tracker
{	
	/// <summary>
	/// Remote control object for one CLR. Each call maps onto static Tracker or EventTracker state,
	/// so every instance acts on the same process-wide settings.
	/// </summary>
	class TrackerClient : TrackerClientBase
	{
	
		/// <summary>
		/// Stays null until it is set through a constructor, setClrId or Id.
		/// </summary>
		private String id = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public TrackerClient()
		{
		}
		
		/// <summary>
		/// Sets the CLR ID
		/// </summary>
		/// <param name="clrId">CLR ID</param>
		public void setClrId(String clrId)
		{
			id = clrId;
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="clrId">CLR ID</param>
		internal TrackerClient(String clrId)
		{
			id = clrId;
		}

		/// <summary>
		/// Gets or sets the CLR ID
		/// </summary>
		public override String Id
		{
			get { return id; }

			set { id = value; }
		}

		/// <summary>
		/// Queues up a flush request to send all events to the collector if there 
		/// are any events that are cached in the process.
		/// </summary>
		public override void Flush()
		{
			EventTracker.Flush();
		}

		/// <summary>
		/// Reloads the collector XML configuration.
		/// </summary>
		public override void Refresh()
		{
			Tracker.HotReadCollectorXmlConfig();
		}

		/// <summary>
		/// This changes the threshold value in the Event Tracker ( the adaptor between usercode
		/// and the Tracker to a new threshold specified by the remote process.
		/// Note that this method will be called when the user queues up a UI command to 
		/// modify the threshold for this process. 
		/// </summary>
		/// <param name="newThreshold">int: new threshold value</param>
		public override void SetThreshold(int newThreshold)
		{
			// Takes an int while GetThreshold returns a long.
			Tracker.Threshold = newThreshold;
		}

		/// <summary>
		/// Gets the SQL slow query threshold of the tracker
		/// </summary>
		public override long GetSqlThreshold()
		
		{
			return Tracker.SqlThreshold;
		}

		/// <summary>
		/// Gets the threshold of the tracker
		/// </summary>
		public override long GetThreshold()
		{
			return Tracker.Threshold;
		}


		/// <summary>
		/// Change the SQL slow query threshold of the tracker
		/// </summary>
		/// <param name="newSqlThreshold"> The new SQL threshold</param>
		public override void SetSqlThreshold(int newSqlThreshold)
		{
			Tracker.SqlThreshold = newSqlThreshold;
		}

		/// <summary>
		/// Both connection calls do nothing, so a remote caller gets success without any change.
		/// </summary>
		public override void DisableConnection()
		{
		}


		public override void EnableConnection()
		{
		}

		public override bool GetIsAsyncMode()
		{
			return Tracker.ASyncComm;
		}

		public override void SetAsyncMode(bool isAsync)
		{
			Tracker.ASyncComm = isAsync;
		}


		public override void EnableSmartlink(bool enable)
		{
			Tracker.SmartlinkEnabled = enable;
		}
		
		/// <summary>
		/// Enable or disable the log used in stub mode.
		/// When enabled, a stub log file is created and stub mode is turned on.
		/// </summary>
		/// <param name="enable"> Flag to enable/disable the log </param>
		public override void EnableStubLog(bool enable)
		{
			// When I3Root is null, enabling does nothing: no file is opened and stub mode stays
			// off.
			if (enable)
			{
				try
				{	
					if (Tracker.I3Root != null)
						{
							// Path is I3Root\logs\Tracker_<process name>#<process id>_<app domain
							// id>.log, so each process and app domain gets its own file.
							Tracker.StubLog = new StreamWriter(
								Tracker.I3Root +
								"\\logs\\Tracker_" +
								Tracker.ProcessName +
								"#" +
								Tracker.ProcessID +
								"_" +
								Tracker.appDomainID +
								".log");
							Tracker.WriteToLog("Working with STUB MODE", 0, Level.CONFIG);
							// Stub mode is turned on only after the writer opened and the start
							// line was logged. A failure leaves the mode as it was.
							Tracker.StubMode = true;
						}
					}
					catch (Exception e)
					{
						Tracker.WriteToLog("Exception in creating stub log, ex="+e, 0, Level.CONFIG);
						Tracker.StubLog = null;
					}					
			}
			else
			{
				// Stub mode is cleared inside the lock, before the writer is closed. The field is
				// set to null only after the lock is released.
				StreamWriter stubLog = Tracker.StubLog;
				if (stubLog != null)
				{
					lock (stubLog)
					{
						Tracker.StubMode = false;
						Tracker.WriteToLog("STUB MODE Disabled", 0, Level.CONFIG);
						stubLog.Close();
					}
					Tracker.StubLog = null;
				}
			}
		}
		
		/// <summary>
		/// Enable or disable the logger
		/// </summary>
		/// <param name="enable">True to enable or False to disable loggin</param>
		public override void EnableLogger(bool enable)
		{
			try
			{
				if (enable)
				{
					// The flag is cleared before InitI3Log, so the flag is already off even if
					// initialization throws and only the exception is logged.
					Tracker.disableLogger = false;
				    	Tracker.InitI3Log();
				}
				else
				{
					Tracker.disableLogger = true;
				}
			}
			catch (Exception e)
			{
				Tracker.WriteToLog("Exception in creating log, ex="+e, 0, Level.CONFIG);
			}	
		}		
			

		/// <summary>
		/// Enable or disable the tracker
		/// </summary>
		/// <param name="disable">True to disable or False to enable tracking</param>
		public override void DisableTracker(bool disable)
		{
			// The argument is inverted: false enables tracking and true disables it.
			if (!disable)
				Tracker.EnableTracker();
			else
				Tracker.DisableTracker();
		}

		/// <summary>
		/// Verifies if the object is alive
		/// </summary>
		/// <returns>true if is alive, false if not</returns>
		public override bool IsAlive()
		{
			return true;
		}

		/// <summary>
		/// Prevents the proxy from timing out.
		/// Overriding  the InitializeLifetimeService to return null—
		/// that way the lease on this instance never expires and the proxy object
		/// stays alive as long as the client is running.
		/// </summary>
		/// <returns>null</returns>
		public override Object InitializeLifetimeService()
		{
			// A null lease from InitializeLifetimeService means .NET Remoting never expires this
			// object, so the remote proxy stays valid for the whole process lifetime.
			return null;
		}

	}	     
}

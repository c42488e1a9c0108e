/*
 * A base main window for the application that sends XML requests through copies of a shared
 * progress requestor and keeps the current step disabled while counted requests are outstanding.
 * It also registers step controls and shows one at a time in a panel that subclasses supply.
 * SendRequest overloads build or forward the request text to one core method, and ResponseArrived
 * lowers the count it raised. Closing the window is always cancelled and handed to NiceClose.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.logger;
using com.precise.shared;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using DevExpress.XtraEditors;
using System.Collections;

namespace com.precise.shared.BaseControls
{
	public class PreciseMainForm : PreciseForm
	{
		public const string SERVICE_SETUP_SIMPLE = "in-setup-simple";

		/// <summary>
		/// Assigned on Load, so it refers to the main form that loaded most recently.
		/// </summary>
		public static PreciseMainForm m_activeForm;
		protected clsProgressRequest m_progressRequestor;
		private object m_locker;
		/// <summary>
		/// Counts requests sent with DisableRequired that have not yet been matched by
		/// ResponseArrived; read and written only under m_locker.
		/// </summary>
		private int m_requestsAmount;
		/// <summary>
		/// Keys are the step's runtime type joined with a suffix string, so one step class can be
		/// registered several times under different suffixes.
		/// </summary>
		protected Hashtable m_steps;

		public PreciseMainForm()
		{
			
		}

		public PreciseMainForm( clsProgressRequest progressRequestor ) : base( )
		{
			FormClosing  += new FormClosingEventHandler( FormClosingEventMethod );
			Load += new EventHandler(PreciseMainForm_Load);

			m_progressRequestor = progressRequestor;
			m_requestsAmount = 0;
			m_locker = new object();
		}

		private void PreciseMainForm_Load(object sender, EventArgs e)
		{
			m_activeForm = this;
			Activate();
		}

		public virtual void SetProgressImage(bool running)
		{
			setWaitCursor( running );
		}

		protected void SendRequest(string ServiceId, string Request, CommunicationResponseHandler.DelegateHandlerValidReponse Handler, bool ExitOnError, CommunicationResponseHandler.DelegateHandlerErrorReponse ErrorHandler, bool DisableRequired, bool DirectDelegate, bool ASync, clsLogger.LogLevels logLevel, bool lockParallel, clsProgressRequest.ProgressRequestCallback progressCallback)
		{
			if (DisableRequired == true)
				CommunicationInProgress(true);

			// The per-request settings below are set on the clone rather than on
			// m_progressRequestor itself.
			clsProgressRequest progRequest = m_progressRequestor.Clone();
			progRequest.LockParallelRequests = lockParallel;
			progRequest.setServiceId(ServiceId);
			progRequest.RequestLogLevel = logLevel;
			
			CommunicationResponseHandler MyHandler = new CommunicationResponseHandler(progRequest,Handler,this,DisableRequired);
			MyHandler.SetErrorHandler(ErrorHandler);
			MyHandler.SetExitOnError(ExitOnError);
			MyHandler.SetDirectDelegate(DirectDelegate);
			MyHandler.SetAsync(ASync);
			MyHandler.SetProgressHandler(progressCallback);

			// The count rises before the request is sent, so the matching ResponseArrived call
			// finds it already counted.
			if ( DisableRequired == true )
			{
				lock(m_locker)
				{
					m_requestsAmount++;
					clsLogger.log("after send of request:" + Request + "\nrequests amount is:" + m_requestsAmount, clsLogger.LogLevels.Finer);
				}
			}
			MyHandler.SendRequest(Request);
		}

		
		/// <summary>
		/// With true, the current step is disabled and the wait cursor is shown; with false, the
		/// step is made visible and enabled again and the cursor is cleared.
		/// </summary>
		public virtual void CommunicationInProgress(bool showInprogress)
		{
			bool enabled = !showInprogress;

			if ( enabled )
			{
				SetCurrentStepVisible( true );
			}

			SetCurrentStepEnabled(enabled);
			SetProgressImage(showInprogress);
		}

		/// <summary>
		/// Example: two disabling requests raise the count to 2; the first response lowers it to 1
		/// and the step stays disabled, and the second lowers it to 0 and re-enables it.
		/// </summary>
		public void ResponseArrived(bool disableRequired)
		{
			if (disableRequired == true)
			{
				lock(m_locker)
				{
					m_requestsAmount--;
					clsLogger.log("after receive, requests amount is:" + m_requestsAmount, clsLogger.LogLevels.Finer);
					if ( m_requestsAmount == 0 )
					{
						CommunicationInProgress(false);
					}
				}
			}
		}

		public void FormClosingEventMethod(object sender,FormClosingEventArgs e)
		{
			// Every close is cancelled here; NiceClose decides what happens, and the base version
			// ends the process with exit code 0.
			e.Cancel = true;
			NiceClose();
		}

		public virtual void NiceClose()
		{
			Environment.Exit(0);
		}
		
		public clsProgressRequest getProgressRequestor()
		{
			return m_progressRequestor;
		}

		public string getServerUrl()
		{
			string url = m_progressRequestor.StrOpenConnection;
			// Cuts the servlet path's length off the end of the connection string without checking
			// that it ends with that path; a string shorter than the path makes Substring throw
			// ArgumentOutOfRangeException.
			url = url.Substring(0, url.Length - "/i3/servlet/com.gardetec.gui.website.CommunicationServlet".Length);
			return url;
		}

		public void SendRequest(string ServiceId, RequestInterface Request, CommunicationResponseHandler.DelegateHandlerValidReponse Handler, bool ExitOnError, CommunicationResponseHandler.DelegateHandlerErrorReponse ErrorHandler, bool DisableRequired, bool DirectDelegate, bool ASync, clsLogger.LogLevels logLevel)
		{
			// Forwards with lockParallel set to true and no progress callback.
			SendRequest(ServiceId, Request.GetData(), Handler, ExitOnError, ErrorHandler, DisableRequired, DirectDelegate, ASync, logLevel, true, null);
		}

		public void SendRequest(string ServiceId, string RequestType, string RequestData, CommunicationResponseHandler.DelegateHandlerValidReponse Handler, bool ExitOnError, CommunicationResponseHandler.DelegateHandlerErrorReponse ErrorHandler, bool DisableRequired)
		{
			// Defaults: no direct delegate, asynchronous, Fine logging, lockParallel true and no
			// progress callback.
			SendRequest(ServiceId, RequestType, RequestData, Handler, ExitOnError, ErrorHandler, DisableRequired, false, true, clsLogger.LogLevels.Fine, true, null);
		}

		public void SendRequest(string ServiceId, string RequestType, string RequestData, CommunicationResponseHandler.DelegateHandlerValidReponse Handler, bool ExitOnError, CommunicationResponseHandler.DelegateHandlerErrorReponse ErrorHandler, bool DisableRequired, bool DirectDelegate, bool ASync, clsLogger.LogLevels logLevel, bool lockParallel, clsProgressRequest.ProgressRequestCallback progressCallback)
		{
			// RequestType goes between single quotes as given. For example, type "x" with null
			// data gives "<requests><request type='x'></request></requests>".
			string request = @"<requests><request type='" + RequestType + @"'>";
			
			if ( RequestData != null ) 
			{
				request += RequestData;
			}
			request += "</request></requests>";

			SendRequest(ServiceId, request, Handler,  ExitOnError,  ErrorHandler, DisableRequired, DirectDelegate,  ASync, logLevel, lockParallel, progressCallback);
		}

		#region steps
		public virtual void AddStep(PreciseStep step, string suffix)
		{
			// A duplicate key is ignored, so the step registered first is kept.
			if (m_steps.ContainsKey(step.GetType() + suffix))
			{
				return;
			}
			m_steps.Add(step.GetType() + suffix, step);
			// New steps start hidden and disabled until SetCurrentStep shows one.
			step.SetVisibleFromOtherThread(false);
			step.SetEnabledFromOtherThread(false);

		}

		public PreciseStep GetStep(System.Type stepClass, string suffix)
		{
			if (m_steps == null)
				return null;
			// A Hashtable returns null for a missing key, so an unknown step gives null here.
			PreciseStep wantedStep = (PreciseStep)m_steps[stepClass + suffix];
			return wantedStep;
		}


		public virtual void SetCurrentStep(System.Type stepClass, string suffix)
		{
			// Locking on the form makes step switches run one at a time.
			lock (this)
			{
				SetCurrentStepVisible( false );
				SetCurrentStepEnabled( false );

				//if there was a current step, remove control of it
				PreciseStep currentStep = GetCurrentStep();
				// Removing the old step first keeps a single PreciseStep in the panel, which
				// GetCurrentStep relies on.
				if (currentStep != null)
					getStepPanel().Controls.Remove(currentStep);

				//add the requested step
				PreciseStep wantedStep = GetStep(stepClass, suffix);
				if (wantedStep == null)
					throw new Exception("step not found: " + stepClass.Name + "," + suffix);

				wantedStep.PreAddActions();

				getStepPanel().Controls.Add(wantedStep);
				wantedStep.Location = new Point(0, 0);
				wantedStep.Size = getStepPanel().Size;
			  
				SetCurrentStepVisible( true );
				UpdateLeftPanelLabelsColor(wantedStep);

				// The step stays visible but disabled when ActivateStep returns false.
				if ( wantedStep.ActivateStep() )
				{
					SetCurrentStepEnabled( true );
				}
			}
		}

		protected virtual void UpdateLeftPanelLabelsColor(PreciseStep dialog)
		{
		}
	
		public void SetCurrentStepEnabled(bool enabled)
		{
			PreciseStep currentStep = GetCurrentStep();
			if (currentStep != null)
				currentStep.SetEnabledFromOtherThread(enabled);
		}

		private void SetCurrentStepVisible(bool visible)
		{
			PreciseStep currentStep = GetCurrentStep();
			if (currentStep != null)
				currentStep.SetVisibleFromOtherThread(visible);
		}

		protected PreciseStep GetCurrentStep()
		{
			// Returns the first PreciseStep child of the panel, or null if the panel holds none.
			foreach (Control curControl in getStepPanel().Controls)
			{
				if (curControl is PreciseStep)
				{
					PreciseStep resControl = (PreciseStep)curControl;
					return resControl;
				}
			}
			return null;
		}

		/// <summary>
		/// The base version returns null, so the step methods throw NullReferenceException unless a
		/// subclass overrides this.
		/// </summary>
		protected virtual PrecisePanel getStepPanel()
		{
			return null;
		}

		#endregion

		#region PingMyserver
		/// <summary>
		/// Empty hooks for subclasses to override.
		/// </summary>
		public virtual void PingStart() { }
		public virtual void PingStop() { }
		#endregion
	}
}

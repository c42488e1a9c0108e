/*
 * Sends one request through a clsProgressRequest and routes its reply on the owner form's thread.
 * An async callback first waits for the form's window, then re-enters through Invoke when off the
 * form's thread. In direct mode the raw reply goes to the error handler. Otherwise a reply that is
 * not OK goes to the optional error handler and may close the owner, while an OK reply is parsed
 * and passed to the valid handler. The outcomes shown then call ResponseArrived with
 * m_disableRequired. The setters take effect only if called before SendRequest.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;
using com.precise.shared.message;
using com.precise.shared.logger;

namespace com.precise.shared.BaseControls{
	public class CommunicationResponseHandler: InterfaceProgressRequestDetails
	{
		public delegate void DelegateHandlerValidReponse(XmlDocument response);
		/// <summary>
		/// The same signature is reused to pass SendRequestCallback itself to Invoke.
		/// </summary>
		public delegate void DelegateHandlerErrorReponse(string response);

		DelegateHandlerValidReponse m_handlerValid;
		DelegateHandlerErrorReponse m_handlerError;
		clsProgressRequest m_progressRequestor;
		PreciseMainForm m_owner;
		bool		m_exitOnError;
		bool		m_disableRequired;
		bool		m_directDelegate;
		bool		m_async;
		/// <summary>
		/// Stays null unless SetProgressHandler is called before SendRequest.
		/// </summary>
		clsProgressRequest.ProgressRequestCallback m_progressCallback;

		public CommunicationResponseHandler(clsProgressRequest progressRequestor,CommunicationResponseHandler.DelegateHandlerValidReponse handlerValid,PreciseMainForm owner,bool disableRequired)
		{
			this.m_handlerValid = handlerValid;
			this.m_progressRequestor = progressRequestor;
			this.m_owner = owner;
			// The fields are already assigned when a null owner throws.
			if (owner == null)
				throw new System.Exception("owner must not be null");
			this.m_handlerError = null;
			// Defaults: errors close the owner, the reply goes through the state check, and async
			// is false until SetAsync is called.
			this.m_exitOnError = true;
			this.m_directDelegate = false;
			this.m_disableRequired = disableRequired;
		}

		public void SetErrorHandler(DelegateHandlerErrorReponse handlerError)
		{
			this.m_handlerError = handlerError;
		}

		public void SetExitOnError(bool exitOnError)
		{
			this.m_exitOnError = exitOnError;
		}

		public void SetDirectDelegate(bool direct)
		{
			this.m_directDelegate=direct;
		}
		
		public void SetAsync(bool ASync)
		{
			this.m_async=ASync;
		}
			
		public void SendRequest(string request)
		{
			// Only a true setting is passed to the requestor; with false the requestor is left as
			// it is.
			if (m_directDelegate)
			{
				this.m_progressRequestor.SetDirectDelegate(m_directDelegate);
			}

			this.m_progressRequestor.SendProgressRequest(request, this.m_async, new clsRequest.clsRequest.RequestCallback(SendRequestCallback), this.m_progressRequestor.SessionId, null, m_owner,m_progressCallback);
		}

		public string ProgressRequestorDescription
		{
			get
			{
				// The valid handler is named first, for example "Target.Method()"; "None" means no
				// handler is set.
				if (m_handlerValid!=null)
					return m_handlerValid.Target+"."+ m_handlerValid.Method.Name+"()";
				if (m_handlerError!=null)
					return m_handlerError.Target+"."+ m_handlerError.Method.Name+"()";
				return "None";
			}
		}

		private void SendRequestCallback(string response)
		{
			// Before the form has its window InvokeRequired is false on any thread: the answer to a request
			// the form sent while it was being built waits for the window, so its handler runs on the form's thread.
			for (int wait = 0; m_async && !m_owner.IsHandleCreated && !m_owner.IsDisposed && wait < 600; wait++)
			{
				// Polls every 100 ms for at most 600 rounds, about 60 seconds, and then continues
				// even if the window still does not exist.
				System.Threading.Thread.Sleep(100);
			}
			if (m_owner.InvokeRequired)
			{
				DelegateHandlerErrorReponse invokedelegate = new DelegateHandlerErrorReponse(SendRequestCallback);
				// Runs this same method again on the owner's thread, and returns so the reply is
				// handled only once.
				this.m_owner.Invoke(invokedelegate, new Object[]{response});
				return;
			}
			try
			{
				// Direct mode skips the state check and XML parsing and hands the raw reply to the
				// error handler.
				if (m_directDelegate)
				{
					m_handlerError(response);
					m_owner.ResponseArrived(this.m_disableRequired);
					return;
				}
				clsProgressRequest.ResponseState responseState = clsProgressRequest.CheckResponse(response);
				if (responseState != clsProgressRequest.ResponseState.RESPONSE_OK)
				{
					if (m_handlerError!=null)
						m_handlerError(response);
					// The error handler runs before the log entry and the close, and
					// ResponseArrived is still called either way.
					if (m_exitOnError)
					{
						clsLogger.log("communication error: "+response, clsLogger.LogLevels.Warning);
						m_owner.NiceClose();
					}
					m_owner.ResponseArrived(this.m_disableRequired);
					return;
				}
				XmlDocument xml = new XmlDocument();
				// A reply that cannot be parsed falls to the outer catch.
				xml.LoadXml(response);
				try
				{
					SendRequestCallbackPart2(xml);
				}
				catch (Exception)
				{
					// On the owner's thread the exception is rethrown to the outer catch;
					// otherwise the valid path is retried through Invoke.
					if (!m_owner.InvokeRequired)
						throw;
					
					DelegateHandlerValidReponse invokedelegate = new DelegateHandlerValidReponse(SendRequestCallbackPart2);
					this.m_owner.Invoke(invokedelegate, new Object[]{xml});
				}
			}
			catch (Exception e)
			{
				clsLogger.log("error in callback",clsLogger.LogLevels.Warning,e);
				// Shows the exception message under a fixed title, closes the owner only when
				// exitOnError is set, and still calls ResponseArrived.
				clsMessage.ShowError("Updater Internal Error",e.Message,m_owner);
				if (m_exitOnError)
					m_owner.NiceClose();
				m_owner.ResponseArrived(this.m_disableRequired);
			}
		}

		private void SendRequestCallbackPart2(XmlDocument xml)
		{
			if (m_handlerValid!=null)
				this.m_handlerValid(xml);
			// If the valid handler throws, this call is skipped here and made in
			// SendRequestCallback's outer catch.
			m_owner.ResponseArrived(this.m_disableRequired);
		}

		public void SetProgressHandler(clsProgressRequest.ProgressRequestCallback progressCallback) 
		{
			// Passed as the last argument of SendProgressRequest.
			this.m_progressCallback = progressCallback;
		}
	}
}

/*
 * Base class for update steps that run a long server-side operation and show its progress per
 * server. On activation it disables Back and Next, sends the startup request given to the
 * constructor, and polls "get-install-progress" through a Windows Forms timer, refilling the table
 * on each reply. The callbacks of the startup request set the completion flags. The loop then runs
 * one last poll, enables Next on success and calls ContinueAfterProgress, so subclasses choose
 * where to go. All loop state is held in four flags that each startup request resets.
 */
#region Using directives

using System;
using System.Collections ;
using System.Drawing ;
using System.Threading ;
using System.Windows.Forms ;
using System.Xml ;

using com.precise.shared;
using com.precise.shared.logger ;
using com.precise.shared.BaseControls ;
using com.precise.shared.progressRequest ;
using com.precise.shared.clsRequest;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource ;
using com.precise.update.Dialogs ;


#endregion
namespace com.precise.update.Steps
{
	public class StepServersProgressAbstract : AbstractUpdateStep
	{

		#region Constants
		// -----------------------------------------------------------------------
		// --- Constants ---
		// -----------------------------------------------------------------------

		
		public const String SERVER_STATUS_IMAGE_PREFIX = "SERVER_STATUS_" ;

		/// <summary>
		/// Keys that ClickHandler reads from the clicked row's Hashtable.
		/// </summary>
		private const String COLUMN_STATUS = "status";
		private const String COLUMN_NAME = "name";
		private const String COLUMN_PROXY = "proxy";
		private const String COLUMN_DESCRIPTION = "progress-description";
		#endregion



		#region Members
		// -----------------------------------------------------------------------
		// --- Members ---
		// -----------------------------------------------------------------------		

		private PreciseTable		m_tableProgress ;
		private String				m_startupRequest ;
		private System.ComponentModel.IContainer components = null;		
		/// <summary>
		/// m_firstTime forces one poll before completion is checked. m_complete and m_lastTime are
		/// set when the startup request answers, and m_success records whether it succeeded.
		/// </summary>
		private bool 				m_complete ;
		private bool 				m_firstTime ;
		private bool 				m_lastTime ;
		private bool 				m_success ;
		private System.Windows.Forms.Timer m_timer ;
		private com.precise.shared.BaseControls.PrecisePanel panelLegend;
		#endregion


		#region Constructor
		// -----------------------------------------------------------------------
		// --- Constructor ---
		// -----------------------------------------------------------------------		

		public StepServersProgressAbstract()
		{
		}


		public StepServersProgressAbstract( PreciseMainForm main, String stepResource, String startupRequest ) : base( main, stepResource )
		{
			InitializeComponent();
			
			m_startupRequest = startupRequest ;

			m_tableProgress = new PreciseTable( GetMainForm(), "servers progress" );
			this.Controls.Add( m_tableProgress );
			m_tableProgress.Location = new System.Drawing.Point(20, 89);
			// Called again in PreAddActions and ActivateStep, because the table width follows the
			// step's width.
			SetTableSize();

			m_tableProgress.SetColumnText( "UPDATE_10043", COLUMN_NAME, null, 20, null, true, false, false);
			m_tableProgress.SetColumnProgress( "UPDATE_10045", "progress", null, 13, null, "color" );
			m_tableProgress.SetColumnIcon( "UPDATE_10079", COLUMN_STATUS, null, 7, null, SERVER_STATUS_IMAGE_PREFIX );
			m_tableProgress.SetColumnText( "UPDATE_10046", "progress-description-click", COLUMN_DESCRIPTION, 50, new PreciseTable.DelegateHandleCellClick(ClickHandler), true, false, false);
			m_tableProgress.SetColumnText( "UPDATE_10004", COLUMN_PROXY, null, 10, null, true, false, false);
			
			m_timer = new System.Windows.Forms.Timer();
			m_timer.Tick += new System.EventHandler(m_timer_Tick);

		}

		
		private void ClickHandler( Hashtable Row )
		{			
			String status = (String)Row[COLUMN_STATUS];
			// Only rows whose status is FAILED open the details dialog; clicks on any other row
			// return at once.
			if (status != "FAILED")
			{
				return;
			}
			
			String name = (String)Row[COLUMN_NAME];
			String proxy = (String)Row[COLUMN_PROXY];
			String description = (String)Row[COLUMN_DESCRIPTION];
			
			FailureDetails dlg = new FailureDetails(GetMainForm(), name, proxy, description);
			dlg.ShowDialog();
									
		}
		#endregion
		
		#region Public Methods
		// -----------------------------------------------------------------------
		// --- Public Methods ---
		// -----------------------------------------------------------------------
		
		public override void	PreAddActions()
		{
			SetTableSize();
		}
		
		
		protected void SetTableSize()
		{			
			// The width leaves 20 px on each side, given the table's left edge at x = 20. The
			// height is fixed at 433.
			m_tableProgress.Size = new System.Drawing.Size(this.Width - 40, 433);
			
			m_tableProgress.ResizeColumns(true);
			m_tableProgress.Refresh();

		}
		

		public override bool	ActivateStep()
		{					
			SetTableSize();
						
			setButtonBackEnabled( false );
			setButtonNextEnabled( false );
			
			sendStartupRequest();

			return false ;
		}
		

		#endregion


		#region Protected Methods
		// -----------------------------------------------------------------------
		// --- Protected Methods ---
		// -----------------------------------------------------------------------

		protected override void btnBack_Click( object sender, System.EventArgs e )
		{
			// only "Abort" button is enabled, so the back click should never be raised
			throw new Exception( "no back" ) ;
		}


		/// <summary>
		/// Called once when polling ends, with the startup request's outcome; the base version does
		/// nothing.
		/// </summary>
		protected virtual void ContinueAfterProgress(bool success)
		{
		}

		
		#endregion

		
		#region Methods
		// -----------------------------------------------------------------------
		// --- Methods ---
		// -----------------------------------------------------------------------
				
		private void sendStartupRequest()
		{
			SetButtonCancelEnabled(false);
			
			// Resetting all flags lets a later activation start a fresh loop.
			m_firstTime = true;
			m_lastTime = false;
			m_complete = false ;
			m_success = false ;

			m_tableProgress.SelectionAllowed = false;			

			GetMainForm().SendRequest( "in-update-progress", m_startupRequest, null,
			                           new CommunicationResponseHandler.DelegateHandlerValidReponse(this.StartupRequestCallback), false,
							           new CommunicationResponseHandler.DelegateHandlerErrorReponse( this.StartupRequestErrorCallback ), false  ) ;			        
			// Polling starts at once without waiting for the startup reply, and m_firstTime
			// ensures this first poll happens.
			loadProgressTableLoop();

		}


     	private void StartupRequestCallback( XmlDocument response )
     	{     		
			// m_success is set only here. After the error callback it stays false, as
			// sendStartupRequest left it.
			m_success = true;
			MarkDone(true);
							
     	}

     	
		private void StartupRequestErrorCallback( String response )
		{
			MarkDone(false);
		}

		
		private void MarkDone(bool success)
		{
			// m_lastTime makes the loop run one more poll after completion, so the table shows the
			// final state.
			m_lastTime = true;
			m_complete = true ;
			SetButtonCancelEnabled(true);
		}		
		
		private void loadProgressTableLoop()
		{
			// Trace of the loop: the first call takes this branch, and later ticks keep taking it
			// while the startup request is pending. After MarkDone, the next tick takes the
			// m_lastTime branch once, and the tick after that falls through to the end.
			if (m_firstTime || !m_complete)
			{
			m_timer.Interval = 1000;

				m_firstTime = false ;				
				loadProgressTable();
				return;
			}
			else if (m_lastTime)
			{
			 	m_timer.Interval = 1000;

			 	m_lastTime = false ;				
				loadProgressTable();
				return;
				
			}

			// On success the table is cleared and Next is enabled; on failure the rows are kept.
			if(m_success)
			{
				setButtonNextEnabled( true );

				m_tableProgress.ClearRows();
			}
			else
			{
				GetMainForm().SetProgressImage(false);	
			}
			
			ContinueAfterProgress(m_success);	
			
		}
		
		
		private void loadProgressTable()
		{
			GetMainForm().SetProgressImage(true);		

			// The timer is restarted only from ProgressTableCallback, so after
			// ProgressTableErrorCallback no further tick is scheduled.
			GetMainForm().SendRequest( "in-update-simple", "get-install-progress", null,
			                           new CommunicationResponseHandler.DelegateHandlerValidReponse(this.ProgressTableCallback), true,
							           new CommunicationResponseHandler.DelegateHandlerErrorReponse( this.ProgressTableErrorCallback ), false  ) ;
		}
		
		
		private void ProgressTableErrorCallback( String response )
		{
			GetMainForm().SetProgressImage(false);
		}


		private void ProgressTableCallback( XmlDocument response )
		{		
			GetMainForm().SetProgressImage(false);			
			m_tableProgress.ClearRows();
			m_tableProgress.Fill( response, null );
			GetMainForm().SetProgressImage(true);
					
			m_timer.Start();		
		}


		private void m_timer_Tick(object sender, System.EventArgs e)
		{
			// Stopping the timer first keeps only one poll in flight, because the next start comes
			// from that poll's callback.
			m_timer.Stop();
			loadProgressTableLoop();
		}

		
		protected void ClearTable()
		{
			m_tableProgress.ClearRows();			
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepServersProgressAbstract));
			this.panelLegend = new com.precise.shared.BaseControls.PrecisePanel();
			this.SuspendLayout();
			// 
			// panelLegend
			// 
			this.panelLegend.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelLegend.BackgroundImage")));
			this.panelLegend.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.panelLegend.Location = new System.Drawing.Point(17, 541);
			this.panelLegend.Name = "panelLegend";
			this.panelLegend.Size = new System.Drawing.Size(648, 25);
			this.panelLegend.TabIndex = 4;
			// 
			// StepServersProgressAbstract
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
			this.Controls.Add(this.panelLegend);
			this.Name = "StepServersProgressAbstract";
			this.Controls.SetChildIndex(this.panelLegend, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}

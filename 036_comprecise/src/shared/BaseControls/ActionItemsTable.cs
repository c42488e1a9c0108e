/*
 * Shows the action items that are waiting and lets the user run them or mark them performed.
 * Activated clears the selection and disables both buttons, then requests the rows from the
 * streaming service. LoadActionItemsCallback refills the table, then either raises OnTableEmpty or
 * selects the first row. Selection changes decide which buttons are enabled. Each button sends the
 * selected row IDs to the progress service, whose callback requests the list again, so every
 * action ends with a fresh load. IsActionItemsExist sends the same request from a static context
 * and keeps the answer in a static flag shared by all instances.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.resource;
using com.precise.shared.utils;
using com.precise.shared.logger;
using com.precise.shared.message;

namespace com.precise.shared.BaseControls
{
    public class ActionItemsTable : PrecisePanel
    {
    	public const string SERVICE_ACTION_ITEMS_STREAMING = "in-action-item-streaming";
    	public const string SERVICE_ACTION_ITEMS_PROGRESS = "in-action-item-progress";
    	private const string GET_ACTION_ITEMS_TYPE = "get-table";
    	/// <summary>
    	/// The filter keeps rows whose STATUS contains WAIT. m_requestData is appended right after
    	/// this closing tag, so the request body is this fragment followed by whatever the caller
    	/// supplied.
    	/// </summary>
    	private const string GET_ACTION_ITEMS_DATA = "<filters><filter type='contains'><column>STATUS</column><value>WAIT</value></filter></filters>";

    	public const string ACTION_ITEM_STATUS_IMAGE_PREFIX = "ACTION_ITEMS_STATUS_";
    	public const string ACTION_ITEM_BLOCKING_IMAGE_PREFIX = "ACTION_ITEMS_BLOCKING_";
    	public const string ACTION_ITEM_EXECUTABLE_IMAGE_PREFIX = "ACTION_ITEMS_EXECUTABLE_";

    	private const string COLUMN_ID = "ID";
    	private const string COLUMN_RUN = "RUN";
    	
    	public delegate void HandleTableEmpty();
    	/// <summary>
    	/// Backing delegate for OnTableEmpty. It stays null until a handler is added, which is why
    	/// the load callback checks it before invoking.
    	/// </summary>
    	private HandleTableEmpty al;
    	public event HandleTableEmpty OnTableEmpty
		{
			add { al = al + value; }
			remove { al = al - value; }
 		}
    	
    	private PreciseTable m_tableItems;
    	private PreciseButton m_btnExecute;
    	private PreciseButton m_btnPerformed;
    	private PrecisePanel m_panelLegend;
    	
    	private PreciseStep m_step;
    	
    	private string m_requestData;
    	
    	/// <summary>
    	/// Indexes of the rows last reported by the table's selection event. HandleActionItem reads
    	/// its IDs from exactly these rows, and Activated resets the array to empty.
    	/// </summary>
    	private int[] m_selectedRows;

		/// <summary>
		/// Static, so all instances share it. Only IsActionItemsExistCallback writes it.
		/// </summary>
		private static bool m_exist;

    	/// <summary>
    	/// Location and Size are set before InitControls because it lays out children from Width
    	/// and Height. InitControls must run before InitTable, since InitTable subscribes to the
    	/// table that InitControls creates.
    	/// </summary>
    	public ActionItemsTable(PreciseStep step, Point location, Size size, string requestData, int paddingRight, bool includeLegend, bool simpleMode)
    	{
    		SetRequestData(requestData);
    		m_step = step;
    		m_step.Controls.Add(this);
    		this.Location = location;
    		this.Size = size;
    		InitControls(paddingRight, includeLegend);
			InitTable(simpleMode);
    	}
    	
    	public void SetRequestData(string data)
    	{
    		m_requestData =  data; 
    	}
    	
    	private void InitControls(int paddingRight, bool includeLegend)
    	{
    		// Distance of the buttons from the bottom edge. It rises from 19 to 50 with a legend
    		// so the 17-pixel legend strip at Height - 20 fits below the buttons.
    		int buttonsY = 19;
    		if (includeLegend)
    			buttonsY = 50;
    		
            // ---------- items table ----------
            m_tableItems = new PreciseTable(m_step.GetMainForm(), "items");
            m_tableItems.Location = new Point(0, 0);
            // The table spans the full width and ends 15 pixels above the buttons. For example,
            // Height 300 with a legend gives 300 - 50 - 15 = 235.
            m_tableItems.Size = new Size(Width, Height - buttonsY - 15);
            Controls.Add(m_tableItems);
            
            // ---------- buttons ----------
			m_btnExecute = new PreciseButton();
			// Execute is anchored from the right edge, 175 pixels plus paddingRight in from it.
			// Performed is then placed 10 pixels to its right.
			m_btnExecute.Location = new Point(Width - 175 - paddingRight, Height - buttonsY);
			m_btnExecute.Text = clsResource.GetRes("UPDATE_10067");
			m_btnExecute.Click += new EventHandler(Execute_Click);
			Controls.Add(m_btnExecute);
			
			m_btnPerformed = new PreciseButton();
			m_btnPerformed.Location = Locator.Right(m_btnExecute, 10);
			m_btnPerformed.Text = clsResource.GetRes("UPDATE_10068");
			m_btnPerformed.Click += new EventHandler(Performed_Click);
			Controls.Add(m_btnPerformed);
			
			// ---------- legend ----------
			if (includeLegend)
			{
				m_panelLegend = new PrecisePanel();
				m_panelLegend.BackgroundImage = AppTierMainResource.action_items_legned;
				m_panelLegend.Location = new Point(0, Height - 20);
				m_panelLegend.Size = new Size(487, 17);
				Controls.Add(m_panelLegend);
			}
    	}
    	
    	private void InitTable(bool simpleMode)
    	{		
    		m_tableItems.RowsSelectionChanged += new PreciseTable.RowsSelectionChangeHandler(tableItems_RowsSelectionChanged);
    		m_tableItems.SetFishEyeColumn("TEXT");
    		// ID is hidden from view but still read by HandleActionItem to build the request.
    		m_tableItems.SetHiddenColumn(COLUMN_ID);
    		
    		// Simple mode shows only the server, title and run columns, at widths 30, 50 and 20.
    		if (simpleMode)
    		{
    			AddColumnServer(30);
    			AddColumnTitle(50);
    			AddColumnRun(20);
    		}
    		else
    		{
    			m_tableItems.SetColumnText("UPDATE_10054", "RESOURCE_ID", null, 6, null, true, false,true);
    			AddColumnServer(14);
    			m_tableItems.SetColumnText("UPDATE_10056", "TECHNOLOGY", null, 13, null, true, false,false);
    			m_tableItems.SetColumnText("UPDATE_10057", "INSTANCE", null, 16, null, true, false, false);
    			AddColumnTitle(27);
    			m_tableItems.SetColumnText("UPDATE_10059", "ORDER", null, 6, null, true, false,true);
    			m_tableItems.SetColumnIcon("UPDATE_10060", "STATUS", "ERROR", 6, null, ACTION_ITEM_STATUS_IMAGE_PREFIX);
    			m_tableItems.SetColumnIcon("UPDATE_10061", "BLOCKING", null, 6, null, ACTION_ITEM_BLOCKING_IMAGE_PREFIX);
    			m_tableItems.SetColumnText("UPDATE_10062", "ORIGIN", null, 13, null, true, false,false);
    			AddColumnRun(6);
    			m_tableItems.SetColumnIcon("UPDATE_10063", COLUMN_RUN, null, 6, null, ACTION_ITEM_EXECUTABLE_IMAGE_PREFIX);
    			m_tableItems.SetColumnText("UPDATE_10064", "PROXY_ALIAS", null, 13, null, true, false,false);
    			m_tableItems.SetColumnDateTime("UPDATE_10065", "TIME_LONG", null, 13, null); 
    			m_tableItems.SetColumnText("UPDATE_10066", "FIELDS", null, 20, null, true, false,false); 


    			m_tableItems.Columns["ORDER"].ValueType = typeof(System.Int32);
    		}
    	}
    	
    	private void AddColumnRun(int width)
    	{
    		m_tableItems.SetColumnIcon("UPDATE_10063", COLUMN_RUN, null, width, null, ACTION_ITEM_EXECUTABLE_IMAGE_PREFIX);
    	}
    	
    	private void AddColumnServer(int width)
    	{
    		m_tableItems.SetColumnText("UPDATE_10055", "SERVER", null, width, null, true, false,false);
    	}
    	
    	private void AddColumnTitle(int width)
    	{
    		m_tableItems.SetColumnText("UPDATE_10058", "TITLE", "TEXT", width, null, true, false, false);
    	}
    	
    	private void GetActionItems()
    	{
        	// The response goes to LoadActionItemsCallback. The arguments match the call in
        	// IsActionItemsExist except for the third boolean.
        	m_step.GetMainForm().SendRequest(
        																		SERVICE_ACTION_ITEMS_STREAMING, 
        																		GET_ACTION_ITEMS_TYPE, 
        																		GET_ACTION_ITEMS_DATA + m_requestData, 
        																		new CommunicationResponseHandler.DelegateHandlerValidReponse(LoadActionItemsCallback), 
        																		true,
        																		null,
        																		true,
        																		false,
        																		true,
        																		clsLogger.LogLevels.Fine,
        																		true,
        																		null);

    	}
    	
    	private void LoadActionItemsCallback(XmlDocument response)
    	{
    		// Rows are cleared first so the table holds only the latest response.
    		m_tableItems.ClearRows();
     		m_tableItems.Fill(response, null);
    		
    		if (m_tableItems.RowCount == 0)
    		{
    			// Raised only when the response yields no rows.
    			if (al != null) al();
    		}
    		else
    		{
    			// With a non-empty result, row 0 is selected after every reload, and a click on
    			// its RUN cell is simulated.
    			m_tableItems.Rows[0].Selected = true;
				m_tableItems.SimulateClick(0, COLUMN_RUN);
    		}
    	}
    	
    	private void tableItems_RowsSelectionChanged (int[] RowsIndex)
    	{
			// Kept so the button handlers act on the same rows later.
			m_selectedRows = RowsIndex;
			
			if (m_selectedRows.Length == 0)
			{
				m_btnPerformed.Enabled = false;
				m_btnExecute.Enabled = false;
			}
			else if (m_selectedRows.Length == 1)
			{
				m_btnPerformed.Enabled = true;
				// With a single row, Performed is always enabled, but Execute depends on the RUN
				// cell. It is compared in lower case, so "True" enables Execute, while "false" or
				// any other text disables it.
				string run = m_tableItems.GetCellValue(m_selectedRows[0], COLUMN_RUN);
				if (clsUtils.lower(run).Equals("true"))
				{
					m_btnExecute.Enabled = true;
				}
				else
				{
					m_btnExecute.Enabled = false;
				}
			}
			else
			{
				// With several rows, both buttons are enabled without checking each row's RUN
				// value.
				m_btnPerformed.Enabled = true;
				m_btnExecute.Enabled = true;
			}
      }

    	private void Execute_Click(object sender, EventArgs e)
    	{
    		HandleActionItem("run");
    	}
    	
    	private void Performed_Click(object sender, EventArgs e)
    	{
    		HandleActionItem("performed");
    	}
    	
    	private void HandleActionItem(string mode)
    	{
    		try 
    		{
	    		// The body holds the language code, the action ("run" or "performed") and one id
	    		// element per selected row. For example, IDs 7 and 9 give
	    		// <rows><id>7</id><id>9</id></rows>.
	    		string data = "<language-code>" + clsResource.Language + "</language-code>"+
							"<action>" + mode + "</action>" +
							"<rows>";
				
				// An empty selection produces <rows></rows>.
				foreach (int rowIndex in m_selectedRows)
				{
					string idId = m_tableItems.GetCellValue(rowIndex, COLUMN_ID);
					data = data + "<id>" + idId + "</id>"; 
				}
				data = data + "</rows>";
				
				// The reply goes to HandleActionItemsCallback, which reloads the table.
				m_step.GetMainForm().SendRequest(SERVICE_ACTION_ITEMS_PROGRESS, 
		             																		"handle-action-items", 
		             																		data, 
		             																		new CommunicationResponseHandler.DelegateHandlerValidReponse(HandleActionItemsCallback), 
		             																		false, 
		             																		null, 
		             																		true,
		             																		false,
		             																		true,
		             																		clsLogger.LogLevels.Fine,
		             																		true,
		             																		null);
    		}
    		catch (Exception ex) {
    			// Any exception while building or sending is logged as a warning and shown to the
    			// user instead of propagating.
    			clsLogger.log("error in selection", clsLogger.LogLevels.Warning, ex);
    			clsMessage.ShowError("Action Items Internal Error", ex.Message, m_step.GetMainForm());
    		}
    	}
    	
    	private void HandleActionItemsCallback(XmlDocument response)
    	{
    		// The response content is not read; it only triggers a reload.
    		GetActionItems();	
    	}
	
	/// <summary>
	/// Call when the panel is shown. Both buttons are disabled and the selection cleared before the
	/// reload, so no click can act on rows from the previous load.
	/// </summary>
	public void Activated()
    	{
    		m_btnExecute.Enabled = false;
    		m_btnPerformed.Enabled = false;
    		m_selectedRows = new int[0];
    		
    		GetActionItems();
    	}
		/// <summary>
		/// Returns whatever m_exist holds when SendRequest returns. IsActionItemsExistCallback sets
		/// that value from the response.
		/// </summary>
		public static bool IsActionItemsExist(PreciseMainForm main, string requestData)
		{
        	main.SendRequest(
	                 				SERVICE_ACTION_ITEMS_STREAMING, 
	                 				GET_ACTION_ITEMS_TYPE, 
	                 				GET_ACTION_ITEMS_DATA + requestData, 
	                 				new CommunicationResponseHandler.DelegateHandlerValidReponse(IsActionItemsExistCallback), 
	                 				true,
	                 				null,
	                 				true,
	                 				false,
	                 				false,
	                 				clsLogger.LogLevels.Fine,
	                 				true,
	                 				null);
                 				
			return m_exist;
		}
    	private static void IsActionItemsExistCallback(XmlDocument response)
    	{
    		// True when PreciseTable.IsEmpty reports the response as non-empty.
    		m_exist = !PreciseTable.IsEmpty(response);
    	}
    }
}

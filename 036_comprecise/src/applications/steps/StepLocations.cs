/*
 * Shows the locations defined for the current environment in a table and lets the user add, edit
 * or remove them. Each time the step is activated, loadTable sends a "get-locations" request, and
 * its callback refills the table and updates the buttons. Add and Edit open DialogLocations
 * modally, then reload the table. Delete asks for confirmation, sends "delete-location" with the
 * hidden row ID, and reloads the table when the response arrives. Next is disabled in the
 * constructor, and nothing shown here enables it again.
 */
using System;
using com.precise.shared.BaseControls;
using System.Windows.Forms;
using System.Drawing;
using com.precise.shared.message;
using com.precise.shared.resource;
using com.precise.shared;
using com.precise.shared.utils;
using com.precise.shared.logger;
using com.precise.shared.I3NetworkBrowserControl;
using static com.precise.shared.BaseControls.CommunicationResponseHandler;
using com.precise.shared.progressRequest;
using System.Xml;
using com.precise.applications.dialogs;

namespace com.precise.applications.steps
{
	public class StepLocations : BaseApplicationStep
	{

		/// <summary>
		/// These column keys name the table columns and are read back from the selected row;
		/// COLUMN_ID is also the parameter name of the delete request.
		/// </summary>
		public const string COLUMN_PROXY = "PROXY";
		public const string COLUMN_NAME = "DEFINITION_NAME";
		public const string COLUMN_ID = "ID";
		public const string COLUMN_RULES = "RULES";
		public StepLocations(PreciseMainForm main) : base(main, "ApplicationInstallerStepLocations")
		{
			setTitleResource("APPLICATIONS_10070");
			setExplanationResource("APPLICATIONS_10071");
			InitControls();

			setButtonNextEnabled(false);
			
		}

		private PreciseTable m_table;
		private PreciseButton m_btnAdd;
		private PreciseButton m_btnEdit;
		private PreciseButton m_btnDelete;
		private void InitControls()
		{
			m_btnAdd = new PreciseButton();
			m_btnEdit = new PreciseButton();
			m_btnDelete = new PreciseButton();
			m_table = new PreciseTable(GetMainForm(), "locations");

			this.Controls.Add(m_btnAdd);
			this.Controls.Add(m_btnEdit);
			this.Controls.Add(m_btnDelete);
			this.Controls.Add(m_table);
			m_table.Location = new Point(19, 90);
			m_table.Size = new Size(775, 530);
			m_table.SelectionChanged += new EventHandler(m_table_SelectionChanged);
			m_table.MultiSelect = false;
			// The ID column is hidden but can still be read through GetSelectedRowColumn, which
			// edit and delete depend on.
			m_table.SetHiddenColumn(COLUMN_ID);
			m_table.SetColumnText("APPLICATIONS_10072", COLUMN_NAME, null, 40, null, true, false, false);
			m_table.SetColumnText("APPLICATIONS_10073", COLUMN_RULES, null, 40, null, true, false, false);
			m_table.SetColumnText("APPLICATIONS_10074", COLUMN_PROXY, null, 20, null, true, false, false);
			m_table.SetComplexColumn(COLUMN_RULES);
			// Delete is placed first, against the table and container; Edit and Add are then each
			// placed relative to the button before them with a 10 px offset.
			m_btnDelete.Location = Locator.AttachToRightByTopAndToBottomByContainer(m_table, m_btnDelete, this, 70);
			m_btnEdit.Location = Locator.AttachToRight(m_btnDelete, 10);
			m_btnAdd.Location = Locator.AttachToRight(m_btnEdit, 10);

			// prepare our regular button
			m_btnAdd.Text = clsResource.GetTRes("~ADD");
			m_btnEdit.Text = clsResource.GetTRes("~EDIT");
			m_btnDelete.Text = clsResource.GetTRes("~REMOVE");

			m_btnDelete.Click	+= new EventHandler(m_btnDelete_Click);
			m_btnAdd.Click		+= new EventHandler(m_btnAdd_Click);
			m_btnEdit.Click		+= new EventHandler(m_btnEdit_Click);
		}

		/// <summary>
		/// ShowDialog blocks until the dialog closes, so loadTable runs after any save the dialog
		/// made; it reloads whatever result the dialog returned.
		/// </summary>
		private void openLocationsDialog(bool isEdit, int locationId)
		{
			DialogLocations frmDialogLocations = new DialogLocations(GetMainForm(), isEdit, locationId);
			frmDialogLocations.ShowDialog(GetMainForm());

			loadTable();
			
		}


		private void m_btnEdit_Click(object sender, EventArgs e)
		{
			openLocationsDialog(true, GetSelectedLocationId());
			
		}

		/// <summary>
		/// Reads the hidden ID of the selected row as text and converts it; non-numeric text throws
		/// FormatException. Callers reach this only with a selected row.
		/// </summary>
		private int GetSelectedLocationId()
		{
			string location_id = m_table.GetSelectedRowColumn(StepLocations.COLUMN_ID);
			return Convert.ToInt32(location_id);
		}

		private void m_btnAdd_Click(object sender, EventArgs e)
		{
			openLocationsDialog(false, 0);
			
		}

		private void m_table_SelectionChanged(object sender, EventArgs e)
		{
			HandleButtons();
		}

		private void m_btnDelete_Click(object sender, EventArgs e)
		{
			DeleteLocation();
		}

		private void DeleteLocation()
		{
            //get the selected row ID (inside the DB), and its displayed name
			string location_id = m_table.GetSelectedRowColumn(StepLocations.COLUMN_ID);
			string definition_name = m_table.GetSelectedRowColumn(StepLocations.COLUMN_NAME);
			// The confirmation resource is formatted with the row's displayed name; answering No
			// leaves the data untouched.
			string propmt = "APPLICATIONS_10075";
            if (!clsMessage.ShowYesNo(propmt, new string[] { definition_name }, MessageBoxExIcon.Question, this.GetMainForm()))
            {
                return;
            }
			// The ID is sent as the raw string taken from the table, without the integer
			// conversion that edit uses.
			Request req = new Request("delete-location");
			req.AddParameter(StepLocations.COLUMN_ID, location_id);
            GetMainForm().SendRequest("in-applications-simple", req, new DelegateHandlerValidReponse(DeleteLocationCallback), true, null, true, false, true, clsLogger.LogLevels.Fine);
        }

        /// <summary>
        /// Runs only for a valid response, so a failed delete leaves the table as it is.
        /// </summary>
        private void DeleteLocationCallback(XmlDocument response)
        {
            loadTable();
        }


		/// <summary>
		/// Edit and Delete need exactly one selected row; with MultiSelect false the count is
		/// either 0 or 1.
		/// </summary>
		private void HandleButtons()
		{
			bool bStatus = true;
			if (m_table.SelectedRows.Count == 0)
			{
				bStatus = false;
			}
			m_btnEdit.Enabled = bStatus;
			m_btnDelete.Enabled = bStatus;
		}

		public override bool ActivateStep()
		{
			base.ActivateStep();
			loadTable();
			// The handler is removed before it is added, so revisiting this step keeps a single
			// subscription.
			m_table.CellDoubleClick -= new DataGridViewCellEventHandler(m_table_CellDoubleClick);
			m_table.CellDoubleClick += new DataGridViewCellEventHandler(m_table_CellDoubleClick);
			return false;
		}

		void m_table_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// A double-click on the column header reports row index -1 and must not open the
			// editor.
			if (e.RowIndex == -1)
			{
				return;
			}
			if (m_table.SelectedRows.Count == 0)
			{
				return;
			}

			openLocationsDialog(true, GetSelectedLocationId());
		}


		private void loadTable()
		{
			Request req = new Request("get-locations");
			// The request is scoped by the environment name held statically on ApplicationsForm.
			req.AddParameter("environment-name", ApplicationsForm.EnvironmentName);
            GetMainForm().SendRequest("in-applications-streaming", req, new DelegateHandlerValidReponse(loadTableCallback), true, null, true, false, true, clsLogger.LogLevels.Fine);
		}

		private void loadTableCallback(XmlDocument response)
		{
			// Rows are cleared before filling so a reload replaces the rows instead of adding to
			// them; buttons are updated afterwards because the selection may have changed.
			m_table.ClearRows();
            m_table.Fill(response, null);
            HandleButtons();
        }
	}
}

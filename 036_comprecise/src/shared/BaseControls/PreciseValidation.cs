/*
 * Tracks a set of controls that must be validated, each with its own ErrorProvider and state kept
 * in m_controls. SetControl registers a control and hooks its text and enabled-change events;
 * ClearControl removes both. Validate checks one control or all of them, shows the error text
 * beside each, and notifies controls that supply a validation handler. Edits re-run validation
 * only after a control has been validated once, or for one-of-values combos once they hold text,
 * so untouched fields show no error.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using com.precise.shared.resource;
using com.precise.shared.BaseControls.internals;
using System.Text.RegularExpressions;
using com.precise.shared.BaseControls.internals;

namespace com.precise.shared.BaseControls
{
	public class PreciseValidation
	{
	
		/// <summary>
		/// Maps each control to its PreciseValidationData. A control appears at most once.
		/// </summary>
		private Hashtable m_controls = new Hashtable();
		


		public void SetControl(Control control)
		{
			SetControl(control, false,null);
		}
		
		public void SetControl(Control control, bool mustBeOneOfValues, string errorText)
        {
			HandleControl(true, control, mustBeOneOfValues, errorText);
        }

        public void ClearControl(Control control)
        {
			HandleControl(false,control, false,null);
		}

		private void HandleControl(bool enable, Control control, bool mustBeOneOfValues, string errorText)
		{
			HandleControlValidation(enable,control, mustBeOneOfValues, errorText);
			HandleControlEvents(enable,control);
		}
		
		/// <summary>
		/// Any existing entry and its error are always cleared first, so registering twice replaces
		/// the old settings. ClearControl stops after this step.
		/// </summary>
		private void HandleControlValidation(bool enable, Control control, bool mustBeOneOfValues, string errorText)
		{
			// remove validation from control
			PreciseValidationData preciseValidationData = (PreciseValidationData) m_controls[control];
			if (preciseValidationData != null)
				preciseValidationData.ErrorProvider.SetError(control, string.Empty);
			
			m_controls.Remove(control);
			
			if (!enable)
				return;
			
			// set validation to control
			ErrorProvider errorProvider = new ErrorProvider();

			errorProvider.Icon = AppTierMainResource.validation_error_precise;
			errorProvider.SetIconAlignment(control, ErrorIconAlignment.TopLeft);
			errorProvider.SetIconPadding(control, 2);
			errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			// A new entry starts unvalidated and shows no error.
			errorProvider.SetError(control, string.Empty);
			
			preciseValidationData = new PreciseValidationData();
			preciseValidationData.ErrorProvider = errorProvider;
			preciseValidationData.Validated = false;
			preciseValidationData.OneOfValues = mustBeOneOfValues;
			preciseValidationData.ErrorText = errorText;
			m_controls[control] = preciseValidationData;
		}

		private void HandleControlEvents(bool enable, Control control)
		{
			if (control is PreciseTextBox)
			{
				PreciseTextBox preciseTextBox = (PreciseTextBox)control;
				// Handlers are removed before being added, so repeated SetControl calls never
				// attach Revalidate twice.
				preciseTextBox.TextChanged -= new EventHandler(Revalidate);
				preciseTextBox.EnabledChanged -= new EventHandler(Revalidate);

				if (enable)
				{
					preciseTextBox.TextChanged += new EventHandler(Revalidate);
					preciseTextBox.EnabledChanged += new EventHandler(Revalidate);
				}
			}
			
			if (control is PreciseCombo)
			{
				PreciseCombo preciseCombo = (PreciseCombo)control;
				preciseCombo.TextChanged -= new EventHandler(Revalidate);
				preciseCombo.EnabledChanged -= new EventHandler(Revalidate);

				if (enable)
				{
					preciseCombo.TextChanged += new EventHandler(Revalidate);
					preciseCombo.EnabledChanged += new EventHandler(Revalidate);
				}
			}

			if (control is PreciseCombo)
			{
				PreciseCombo preciseCombo = (PreciseCombo)control;
				preciseCombo.TextChanged -= new EventHandler(Revalidate);
				preciseCombo.EnabledChanged -= new EventHandler(Revalidate);

				if (enable)
				{
					preciseCombo.TextChanged += new EventHandler(Revalidate);
					preciseCombo.EnabledChanged += new EventHandler(Revalidate);
				}
			}
		}

		private void Revalidate(Object sender, EventArgs e)
		{
			Control control = (Control)sender;

			PreciseValidationData data = (PreciseValidationData) m_controls[control];
			if (data == null)
				return;
			
			if (!IsRevalidateRequired(data, control))
				return;
				
			Validate(control);
		}
		
		/// <summary>
		/// True once the control has been validated. For one-of-values entries, it is also true
		/// when the combo has text. The cast requires that OneOfValues is set only for PreciseCombo
		/// controls.
		/// </summary>
		private bool IsRevalidateRequired(PreciseValidationData data, Control control)
		{
			if (data.Validated)
				return true;
				
			if (data.OneOfValues)
			{
				PreciseCombo preciseCombo = (PreciseCombo)control;
				if (preciseCombo.Text != "")
					return true;
			}
			
			return false;
		}

		/// <summary>
		/// Every control is checked without stopping at the first failure, so all error icons
		/// update. Returns false if any check failed.
		/// </summary>
		public bool Validate()
		{
			bool valid = true;
			foreach (Control control in m_controls.Keys)
				if (!Validate(control))
					valid = false;
			return valid;
		}
		
		/// <summary>
		/// The control must already be registered, since its data is used without a null check.
		/// Marking it validated makes later edits revalidate it live.
		/// </summary>
		public bool Validate(Control control)
		{
			PreciseValidationData data = (PreciseValidationData)m_controls[control];
			data.Validated = true;
			string error = GetError(control);
			data.ErrorProvider.SetError(control, error); ;
			
			PreciseControlWithValidation validationHandler = null;
			if (control is InterfacePreciseControlWithValidation)
			{
				InterfacePreciseControlWithValidation validationHandlerInterface = (InterfacePreciseControlWithValidation)control;
				validationHandler = validationHandlerInterface.getValidationHandler();
			}

			if (error == string.Empty)
			{	
				if (validationHandler != null)
					validationHandler.UpdateForValid();
					
				return true;
			}
			else
			{	
				if (validationHandler != null)
					validationHandler.UpdateForError();
					
				return false;
			}
		}
		
		public static bool Enabled(Control control)
		{
			if (control is PreciseTextBox)
			{
				PreciseTextBox preciseTextBox = (PreciseTextBox)control;
				return preciseTextBox.Enabled;
			}
			
			return control.Enabled;
		}

		private string GetError(Control control)
		{
			// Disabled or hidden controls always pass, which also clears their shown error.
			if (!Enabled(control) || !control.Visible)
				return string.Empty;
			
			PreciseValidationData data = (PreciseValidationData) m_controls[control];
			
			string error = string.Empty;
			
			// The one-of-values check runs first. If it passes, the empty and IP checks still run.
			if (data.OneOfValues)
			{
				error = GetErrorOneOfValues(control, data.ErrorText);
				if (error != string.Empty)
					return error;
			}
			
			if (control is PreciseTextBox)
			{
				PreciseTextBox preciseTextBox = (PreciseTextBox)control;
				error = GetError(preciseTextBox.Text, preciseTextBox.IsIp());
			}
			else if (control is PreciseCombo)
			{
				PreciseCombo preciseCombo = (PreciseCombo)control;
				error = GetError(preciseCombo.Text, false);
			}
			else if (control is PreciseCombo)
			{
				PreciseCombo preciseCombo = (PreciseCombo)control;
				error = GetError(preciseCombo.Text, false);
			}
			
			return error;
		}
		
		/// <summary>
		/// Empty text passes here and is left to the general check. Otherwise Value must equal the
		/// ToString of some item, or errorText is returned.
		/// </summary>
		private string GetErrorOneOfValues(Control control, string errorText)
		{
			PreciseCombo preciseCombo = (PreciseCombo)control;
			
			if (preciseCombo.Text == "")
				return string.Empty;
				
			foreach (Object obj in preciseCombo.Items)
			{
				string item = obj.ToString();
				if (item.Equals(preciseCombo.Value))
					return string.Empty;
			}
			
			return errorText;
		}
		
		private string GetError(string value, bool isIp)
		{
			if ((value == null) || (value == ""))
				return clsResource.GetRes("8000");
				
			if (isIp)
			{
				Regex IpRegex = new Regex(@"^(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$");
				if (!IpRegex.IsMatch(value))
					return clsResource.GetRes("8001");
			}
			
			return string.Empty;	
		}
	}
}

namespace com.precise.shared.i3WizardFramework
{
	/// <summary>
	/// Represents the method that will handle any activity before a step is displayed.
	/// </summary>
	public delegate void ShowStepEventHandler(object sender, ShowStepEventArgs e);
}

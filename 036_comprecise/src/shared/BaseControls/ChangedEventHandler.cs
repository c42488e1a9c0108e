using System;

namespace com.precise.shared.BaseControls
{
    // Define the event handler delegate
	public delegate void ChangedEventHandler(object sender, EventArgs e);
}

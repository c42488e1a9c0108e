/*
 * A WinForms ListView that adds a public SetupName string field.
 */
using System;
using com.precise.shared.BaseControls;

namespace com.precise.shared.BaseControls
{
    public class PreciseListView : System.Windows.Forms.ListView
    {
        public String SetupName;
    }
}

/*
 * Event data for showing a wizard step, carrying the read-only direction of the move in
 * APM_BaseWizard.StepDirection terms.
 */
using System;

namespace com.precise.shared.i3WizardFramework
{
    public class ShowStepEventArgs : EventArgs
    {
        private APM_BaseWizard.StepDirection direction;

        public ShowStepEventArgs(APM_BaseWizard.StepDirection direction)
        {
            this.direction = direction;
        }

        public APM_BaseWizard.StepDirection Direction
        {
            get
            {
                return this.direction;
            }
        }
    }
}

using System;
using com.precise.shared.BaseControls;

namespace com.precise.update.Steps
{
    /// <summary>
    /// Base of the update wizard's steps, shown one at a time by UpdateMainForm.
    /// </summary>
    public class AbstractUpdateStep : PreciseStep
    {
        public AbstractUpdateStep()
        {
        }

        public AbstractUpdateStep(PreciseMainForm main, String stepResource)
            : base(main, stepResource)
        {
        }
    }
}

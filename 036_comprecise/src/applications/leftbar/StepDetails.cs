/*
 * Holds one left-bar entry of a wizard: the raw step name, its display text, tooltip, status and
 * the step it stands for, with a call to leave that step when navigating away.
 */
using System;

using com.precise.shared;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;

namespace com.precise.applications.leftbar
{
    public class StepDetails
    {        
        public enum StepStatus{
            EMPTY,
            FULL,
            RECOMMEND,
            ACTION_ITEM
        }

        public string Resource;
        public string TranslatedName;
        public string Tooltip;
        public StepStatus Status;
        public PreciseStep Step;

        /// <summary>
        /// Resource always keeps the raw stepName. TranslatedName is looked up only when isResource
        /// is set, and the indent marker is added after that lookup, so "X" indented becomes "
        /// INDENT " plus the translation of X.
        /// </summary>
        public StepDetails(PreciseStep step, String stepName, bool isResource, bool indent, StepStatus status, String tooltip)
        {
            Status = status;
            Step = step;
            Resource = stepName;
            TranslatedName = stepName;
            Tooltip = tooltip;
            if (isResource)
            {
                TranslatedName = clsResource.GetRes(stepName);
            }
            if (indent)
            {
                TranslatedName = " INDENT " + TranslatedName;
            }
        }

        public override string ToString()
        {
            return Resource + " -- " + TranslatedName;
        }

        public void LeaveStep()
        {
            // An entry with no step does nothing here.
            if (Step != null)
            {
                Step.LeaveStepByNavigation();
            }
        }
    }
}

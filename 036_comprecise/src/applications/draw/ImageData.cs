#region

using System;
using System.Drawing;
using com.precise.shared.BaseControls;

#endregion

namespace com.precise.applications.draw
{
    /// <summary>
    /// class for letting the image data go together
    /// </summary>
    public class ImageData
    {
        /// <summary>
        /// Returned by ToString, so this name is what a debugger shows for the instance.
        /// </summary>
        public String DebugName;
        public PreciseTransparentPicture Image;
        public Point Location;
        /// <summary>
        /// Whether the picture should be placed above its sibling controls.
        /// </summary>
        public bool BringToFront;


        /// <summary>
        /// Override allows to trace the instance name in debug mode
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            return DebugName;
        }
    }
}

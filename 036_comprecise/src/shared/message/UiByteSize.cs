/*
 * Formats a byte count as text in the largest unit it falls under, using integer division so
 * values round down.
 */
using System;

using DevExpress.XtraEditors;
using DevExpress.Utils;

namespace com.precise.shared.message
{
    public class UiByteSize
    {
        public static string getText(long bytesSize)
        {
            long byteSize = 1024;
            if (bytesSize < byteSize)
            {
                // Any value under 1024, including negative ones, is shown as bytes with a space
                // before the unit; the other units have none.
                return Convert.ToString(bytesSize) + " bytes";
            }

            byteSize = 1024L * 1024;
            if (bytesSize < byteSize)
            {
                // Multiplying by 1024 before dividing by 1024*1024 yields whole kilobytes. For
                // example, 1536 gives 1572864 / 1048576 = 1, so "1KB".
                return Convert.ToString((bytesSize * 1024) / byteSize) + "KB";
            }

            byteSize = 1024L * 1024 * 1024;
            if (bytesSize < byteSize)
            {
                return Convert.ToString((bytesSize * 1024) / byteSize) + "MB";
            }

            byteSize = 1024L * 1024 * 1024 * 1024;
            if (bytesSize < byteSize)
            {
                return Convert.ToString((bytesSize * 1024) / byteSize) + "GB";
            }

            byteSize = 1024L * 1024 * 1024 * 1024 * 1024;
            if (bytesSize < byteSize)
            {
                return Convert.ToString((bytesSize * 1024) / byteSize) + "TB";
            }

            return Convert.ToString((bytesSize * 1024) / byteSize) + "PB";
        }
    }
}

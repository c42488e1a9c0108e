/*
 * Orders ADProcess objects by ascending process id for Array.Sort.
 */
using System;
using System.Collections;

namespace ALVOVIO.APM.Discovery.Dotnetmodules
{
	class ProcessComparer : IComparer
	{
		int IComparer.Compare ( Object x, Object y ) 
		{
			return( ((ADProcess) x).ProcessID.CompareTo( ((ADProcess)y).ProcessID ) );
		}
	}
}

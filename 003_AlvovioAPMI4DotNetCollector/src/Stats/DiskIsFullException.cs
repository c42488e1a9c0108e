/*
 * Exception with no message or data, told apart only by type.
 */
using System;

namespace Alvovio.APM.I4DotNet.Collector.Stats
{
	sealed class DiskIsFullException : Exception
	{
		public DiskIsFullException() : base ()
		{
		}
	}
}

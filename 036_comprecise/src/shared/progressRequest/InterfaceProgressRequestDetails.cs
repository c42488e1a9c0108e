/*
 * Exposes a read-only description of whatever makes a progress request.
 */
using System;

namespace com.precise.shared.progressRequest
{
	public interface InterfaceProgressRequestDetails
	{
		String ProgressRequestorDescription {get;}
	}
}

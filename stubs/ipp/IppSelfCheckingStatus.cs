// Stands in for the native Intel IPP shim: turns an IPP status into an exception, errors
// (negative codes) and warnings (positive codes) alike.
using System;

namespace ipp
{
	public static class IppSelfCheckingStatus
	{
		public static void Check(IppStatus status)
		{
			if (status < IppStatus.ippStsNoErr)
				throw new InvalidOperationException("IPP error " + status);
			if (status > IppStatus.ippStsNoErr)
				throw new IppsWarningReturnCodeException(status);
		}
	}

	public class IppsWarningReturnCodeException : Exception
	{
		public IppsWarningReturnCodeException(IppStatus status) : base("IPP warning " + status)
		{
		}
	}
}

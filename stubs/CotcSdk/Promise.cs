// Stand-in for CotcSdk's Promise, CotcException and ErrorCode (XtraLife cloud client); promises settle at once.
using System;
using UnityEngine;

namespace CotcSdk
{
	public enum ErrorCode { NetworkError, ServerError }

	public class CotcException : Exception
	{
		public ErrorCode ErrorCode;
		public string ErrorInformation;
		// The server's answer, e.g. {"name":"KeyNotFound","message":...}; an empty object for a network error.
		public Bundle ServerData { get; private set; }

		internal CotcException(ErrorCode code, string information, Bundle serverData)
			: base(code + " (" + information + ")")
		{
			ErrorCode = code;
			ErrorInformation = information;
			ServerData = serverData;
		}
	}

	public class Promise<PromisedT>
	{
		readonly PromisedT result;
		readonly Exception error;

		internal Promise(PromisedT result, Exception error) { this.result = result; this.error = error; }

		// An exception thrown by a handler is logged, as it would be on the SDK's callback thread.
		public void Done(Action<PromisedT> onResolved, Action<Exception> onRejected)
		{
			try
			{
				if (error == null) onResolved(result);
				else onRejected(error);
			}
			catch (Exception e)
			{
				Debug.LogError("Exception in a CotcSdk promise handler: " + e);
			}
		}
	}
}

// Stand-in for the Parse SDK's ParseException: the error a failed server call ends with, and the codes the server stand-in gives.
using System;

namespace Parse
{
	public class ParseException : Exception
	{
		public enum ErrorCode
		{
			ObjectNotFound = 101,
			ScriptFailed = 141,
			UsernameMissing = 200,
			PasswordMissing = 201,
			UsernameTaken = 202
		}

		public ParseException(ErrorCode code, string message) : base(message)
		{
			Code = code;
		}

		public ErrorCode Code { get; private set; }
	}
}

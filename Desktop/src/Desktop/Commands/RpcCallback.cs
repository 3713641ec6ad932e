/*
 * Packs one callback message as a Type tag plus one payload; each factory sets the tag and only
 * its matching field, leaving the other payloads at their defaults.
 */
using System;


namespace Desktop.Commands
{
	public class RpcCallback
	{
		/// <summary>
		/// Tells the receiver which payload field holds data.
		/// </summary>
		public CallbackType Type;
		public DownloadProgress DownloadProgress;
		public CallbackError Exception;
		public DesktopKeyboardState DesktopKeyboardState;

		public static RpcCallback Error(CallbackError e)
		{
			return new RpcCallback { Type = CallbackType.Error, Exception = e };
		}
		public static RpcCallback Progress(DownloadProgress progress)
		{
			return new RpcCallback { Type = CallbackType.Progress, DownloadProgress = progress };
		}
		public static RpcCallback KeyboardState(DesktopKeyboardState state)
		{
			return new RpcCallback { Type = CallbackType.KeyboardState, DesktopKeyboardState = state };
		}


	}
}

/*
 * An IOException whose message is always the resource's damaged-file text; a supplied message is
 * kept only as the inner exception's message.
 */
namespace Velbebex.Common
{
	using System;
	using System.IO;

	public class ResourceIOException : IOException
	{
		private static readonly String DefaultMessage = Velbebex.Common.Properties.Resources.DamagedOrCorruptFileException_UserMessage;

		public ResourceIOException(String message) : base(DefaultMessage, new Exception(message)) {}

		public ResourceIOException() : base(DefaultMessage) {}
	}

}

/*
 * Declares a message source that can be shut down or asked to update, and delivers MessageItem
 * lists through a settable RSSUpdated callback.
 */
using System.Collections.Generic;

namespace SillyText
{
	public interface IMessageUpdate
	{
		void ShutDown();
		void RequestUpdate();

		RSSUpdated Updated { get; set; }
	}

	public delegate void RSSUpdated(List<MessageItem> messages);
}

/*
 * The on-screen message list. A message that names a shared condensed message (Message.StructuresBuilt
 * and the like) is folded into it when another of its kind is already shown, which then counts them.
 * Each update ages the messages and drops the expired ones.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class MessageLog : Singleton<MessageLog>
	{
		private List<Message> mMessages = new List<Message>();

		public void addMessage(Message message)
		{
			Message condensedMessage = message.getCondensedMessage();
			if (condensedMessage != null)
			{
				if (mMessages.Contains(condensedMessage))
				{
					condensedMessage.setCondensationCount(condensedMessage.getCondensationCount() + 1);
					condensedMessage.init();
					return;
				}

				Message sameKind = mMessages.Find(m => m.getCondensedMessage() == condensedMessage);
				if (sameKind != null)
				{
					mMessages.Remove(sameKind);
					condensedMessage.setCondensationCount(2);
					condensedMessage.init();
					mMessages.Add(condensedMessage);
					return;
				}
			}

			mMessages.Add(message);
		}

		public void update(float unscaledTimeStep)
		{
			for (int i = mMessages.Count - 1; i >= 0; --i)
			{
				if (mMessages[i].update(unscaledTimeStep))
				{
					mMessages.RemoveAt(i);
				}
			}
		}

		public List<Message> getMessages()
		{
			return mMessages;
		}
	}
}

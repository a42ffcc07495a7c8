/*
 * One button of a menu: an icon (its tooltip names it) or a text, and the callback it calls with
 * its parameter when clicked. A disabled item is drawn but cannot be clicked.
 */
using GuiDefinitions;
using UnityEngine;

namespace Planetbase
{
	public class GuiMenuItem
	{
		private Texture2D mIcon;
		private string mText;
		private Callback mCallback;
		private object mParameter;
		private bool mEnabled = true;

		public GuiMenuItem(Texture2D icon, string text, Callback callback, object parameter = null)
		{
			mIcon = icon;
			mText = text;
			mCallback = callback;
			mParameter = parameter;
		}

		public GUIContent getContent()
		{
			GUIContent content = new GUIContent();
			if (mIcon != null)
			{
				content.image = mIcon;
				content.tooltip = mText;
			}
			else
			{
				content.text = mText;
			}
			return content;
		}

		public bool isEnabled()
		{
			return mEnabled;
		}

		public void setEnabled(bool enabled)
		{
			mEnabled = enabled;
		}

		public void setIcon(Texture2D icon)
		{
			mIcon = icon;
		}

		public void invokeCallback()
		{
			mCallback(mParameter);
		}
	}
}

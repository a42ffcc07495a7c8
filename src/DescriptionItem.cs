/*
 * One line of the selection panel: a text, an icon, a tooltip and, for a character using the
 * object, that character. The shared static items are added to and removed from a selectable's
 * list by reference.
 */
using UnityEngine;

namespace Planetbase
{
	public class DescriptionItem
	{
		public static DescriptionItem HighPriority = new DescriptionItem(string.Empty, ResourceList.StaticIcons.PriorityUp, StringList.get("tooltip_high_priority"));
		public static DescriptionItem Unoperated = new DescriptionItem(string.Empty, ResourceList.StaticIcons.Unoperated, StringList.get("tooltip_unoperated"));
		public static DescriptionItem Surveyed = new DescriptionItem(string.Empty, ResourceList.StaticIcons.Security, StringList.get("tooltip_surveyed"));
		public static DescriptionItem Relaxing = new DescriptionItem(string.Empty, ResourceList.StaticIcons.Morale, StringList.get("tooltip_relaxing"));

		private string mText;
		private Texture2D mIcon;
		private string mTooltip;
		private Selectable mSelectable;

		public DescriptionItem()
		{
		}

		public DescriptionItem(string text, Texture2D icon, string tooltip, Selectable selectable = null)
		{
			mText = text;
			mIcon = icon;
			mTooltip = tooltip;
			mSelectable = selectable;
		}

		public Selectable getSelectable()
		{
			return mSelectable;
		}

		public string getText()
		{
			return mText;
		}

		public Texture2D getIcon()
		{
			return mIcon;
		}

		public string getTooltip()
		{
			return mTooltip;
		}

		public void setText(string text)
		{
			mText = text;
		}

		public void setIcon(Texture2D icon)
		{
			mIcon = icon;
		}

		public void setTooltip(string tooltip)
		{
			mTooltip = tooltip;
		}
	}
}

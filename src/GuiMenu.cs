/*
 * One bottom menu (main, build, action, edit): a row of item buttons centered at the bottom of the
 * screen. Its back item, if any, is the first of the row and is what Escape invokes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public class GuiMenu
	{
		private List<GuiMenuItem> mItems = new List<GuiMenuItem>();
		private GuiMenuItem mBackItem;

		public void addItem(GuiMenuItem item)
		{
			mItems.Add(item);
		}

		public void addBackItem(GuiMenuItem item)
		{
			mBackItem = item;
			mItems.Insert(0, item);
		}

		public GuiMenuItem getBackItem()
		{
			return mBackItem;
		}

		public List<GuiMenuItem> getItems()
		{
			return mItems;
		}

		public Rect getRect()
		{
			float iconSize = GuiStyles.getIconSize();
			float margin = GuiStyles.getIconMargin();
			float width = mItems.Count * (iconSize + margin) + margin;
			float height = iconSize + margin * 2;
			return new Rect((Screen.width - width) * 0.5f, Screen.height - height, width, height);
		}
	}
}

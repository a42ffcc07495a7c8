/*
 * The trade window of a landed merchant ship that can trade: the merchant's products on the left
 * and the colony's goods on the right, each by merchant category, with the amount to buy or sell
 * set by its - and + buttons. The trade goes through when the balance allows it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// The chosen amounts live in this window: the bought amounts follow the ship's product list,
	/// while the sold amounts and the colony stock follow the goods list.
	/// </summary>
	public class GuiMerchantWindow : GuiWindow
	{
		private MerchantShip mShip;
		private List<Product> mColonyGoods = new List<Product>();
		/// <summary>
		/// The colony stock is read once, when the window opens, and is not refreshed while the
		/// window stays open.
		/// </summary>
		private int[] mColonyStock;
		private int[] mBoughtAmounts;
		private int[] mSoldAmounts;

		public GuiMerchantWindow(MerchantShip ship)
		{
			mShip = ship;
			ResourceAmounts totalAmounts = Resource.getTotalAmounts();
			List<ResourceType> resourceTypes = TypeList<ResourceType, ResourceTypeList>.get();
			mColonyStock = new int[resourceTypes.Count];
			foreach (ResourceType resourceType in resourceTypes)
			{
				// Before the add, the goods count is the index the new good will take, so the
				// stock and the goods stay in step; the third resource type lands at index 2.
				mColonyStock[mColonyGoods.Count] = totalAmounts.getAmount(resourceType);
				mColonyGoods.Add(new ProductResource(resourceType));
			}
			// The bought amounts are sized to the ship's products when the window opens, and
			// renderColumn indexes them by the ship's current list, so both must keep the same
			// length.
			mBoughtAmounts = new int[ship.getProducts().Count];
			mSoldAmounts = new int[mColonyGoods.Count];
		}

		public override Rect getRect()
		{
			float height = Screen.height * 0.8f;
			// The box is 80% of the screen height, 1.4 times as wide, and centred.
			float width = height * 1.4f;
			return new Rect((Screen.width - width) * 0.5f, (Screen.height - height) * 0.5f, width, height);
		}

		public override void render(GuiRenderer renderer, Rect rect)
		{
			float margin = GuiStyles.getIconMargin();
			Vector2 buttonSize = GuiRenderer.getMenuButtonSize(FontSize.Normal);
			// The two columns share the width left after three margins: left, middle and right; a
			// window 1000 wide with a margin of 10 gives columns 485 wide.
			float columnWidth = (rect.width - margin * 3) * 0.5f;

			GUIStyle titleStyle = renderer.getLabelStyle(FontSize.VeryLarge, FontStyle.Bold, TextAnchor.MiddleCenter, FontType.Title);
			GUI.Label(new Rect(rect.x + margin, rect.y + margin, rect.width - margin * 2, buttonSize.y), StringList.get("trade"), titleStyle);

			List<Product> products = mShip.getProducts();
			// The merchant's stock is read again on every draw, so its + buttons are capped by
			// what the ship holds now.
			int[] merchantStock = new int[products.Count];
			for (int i = 0; i < products.Count; ++i)
			{
				merchantStock[i] = mShip.getStock(i);
			}
			float y = rect.y + margin * 2 + buttonSize.y;
			renderColumn(renderer, new Rect(rect.x + margin, y, columnWidth, 0), StringList.get("merchant"), "buy_x", products, merchantStock, mBoughtAmounts);
			renderColumn(renderer, new Rect(rect.x + margin * 2 + columnWidth, y, columnWidth, 0), StringList.get("colony"), "sell_x", mColonyGoods, mColonyStock, mSoldAmounts);

			Rect buttonRect = new Rect(rect.x + margin, rect.y + rect.height - buttonSize.y - margin, buttonSize.x, buttonSize.y);
			// The balance is the value of the goods sold minus the value of the products bought;
			// selling 50 worth and buying 30 worth shows 20.
			int balance = MerchantShip.getValue(mColonyGoods, mSoldAmounts) - MerchantShip.getValue(products, mBoughtAmounts);
			GUI.Label(buttonRect, StringList.get("trade_balance", balance), renderer.getLabelStyle(FontSize.Large, FontStyle.Bold, TextAnchor.MiddleLeft, FontType.Normal));

			buttonRect.x = rect.x + rect.width - (buttonSize.x + margin) * 2;
			// Trade is enabled only when the ship can trade, at least one product is being bought
			// and the ship accepts the amounts, so selling alone never enables it.
			GUI.enabled = mShip.canTrade() && Array.Exists(mBoughtAmounts, amount => amount > 0) && mShip.isTradeValid(mBoughtAmounts, mColonyGoods, mSoldAmounts);
			// Because of short-circuiting, trade() runs only on a click, and a trade that fails
			// leaves the window open.
			bool traded = renderer.renderButton(buttonRect, StringList.get("trade")) && mShip.trade(mBoughtAmounts, mColonyGoods, mSoldAmounts);
			GUI.enabled = true;

			buttonRect.x += buttonSize.x + margin;
			// A successful trade closes the window just as Close does, and in that frame the Close
			// button is not drawn.
			if (traded || renderer.renderButton(buttonRect, StringList.get("close")))
			{
				cancel();
			}
		}

		// A header, then by category each product's icon, name and stock, with - amount + to choose
		private void renderColumn(GuiRenderer renderer, Rect rect, string header, string tooltipKey, List<Product> products, int[] stock, int[] amounts)
		{
			// Rows are half an icon high, and each category header comes one and a half rows below
			// the previous line.
			float rowHeight = GuiStyles.getIconSize() * 0.5f;
			GUIStyle headerStyle = renderer.getLabelStyle(FontSize.Large, FontStyle.Bold, TextAnchor.MiddleLeft, FontType.Normal);
			GUIStyle style = renderer.getLabelStyle(FontSize.Normal, FontStyle.Normal, TextAnchor.MiddleLeft, FontType.Normal);
			Rect row = new Rect(rect.x, rect.y, rect.width, rowHeight);
			GUI.Label(row, header, headerStyle);

			// Categories are walked in the order of their enum values, and a header is drawn even
			// when no product belongs to it.
			foreach (MerchantCategory category in Enum.GetValues(typeof(MerchantCategory)))
			{
				row.y += rowHeight * 1.5f;
				GUI.Label(row, StringList.get(category.ToString()), headerStyle);
				// Each category scans the whole list, so products appear under their own category
				// in list order.
				for (int i = 0; i < products.Count; ++i)
				{
					if (products[i].getMerchantCategory() == category)
					{
						row.y += rowHeight;
						GUI.Label(new Rect(row.x, row.y, row.width * 0.6f, rowHeight), new GUIContent(products[i].getName() + " (" + stock[i] + ")", products[i].getIcon()), style);

						Rect buttonRect = new Rect(row.x + row.width * 0.6f, row.y, rowHeight, rowHeight);
						// "-" is disabled at zero, so no amount goes below 0.
						GUI.enabled = amounts[i] > 0;
						if (renderer.renderButton(buttonRect, "-"))
						{
							--amounts[i];
						}
						// This is checked after a possible decrement, and "+" is disabled at the
						// stock, so each amount stays between 0 and the stock.
						GUI.enabled = amounts[i] < stock[i];
						// "+" sits three rows to the right of "-", which leaves a two-row slot
						// between them for the amount.
						buttonRect.x += rowHeight * 3;
						if (renderer.renderButton(buttonRect, new GUIContent("+", StringList.get(tooltipKey, products[i].getName()))))
						{
							++amounts[i];
						}
						GUI.enabled = true;
						// Here buttonRect is at the "+" position, so stepping two rows back puts
						// the amount in the slot between the two buttons.
						GUI.Label(new Rect(buttonRect.x - rowHeight * 2, row.y, rowHeight * 2, rowHeight), amounts[i].ToString(), style);
					}
				}
			}
		}
	}
}

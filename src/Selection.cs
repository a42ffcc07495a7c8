/*
 * The single selected object: selecting one drops the previous one. Also answers whether the
 * selection can be linked or recycled, and recycles it. The selected model is drawn outlined.
 */
using UnityEngine;

namespace Planetbase
{
	public static class Selection
	{
		private static Selectable mSelected;

		// Called by Selectable.setSelected(true)
		public static void select(Selectable selectable)
		{
			if (mSelected != null && mSelected != selectable)
			{
				Selectable previous = mSelected;
				mSelected = null;
				previous.setSelected(false);
			}
			mSelected = selectable;
			refreshOutlines();
		}

		// Called by Selectable.setSelected(false)
		public static void deSelect(Selectable selectable)
		{
			if (mSelected == selectable)
			{
				mSelected = null;
			}
			selectable.getSelectionModel().restoreMaterialRecursive();
		}

		public static void clear()
		{
			if (mSelected != null)
			{
				mSelected.setSelected(false);
			}
		}

		public static Selectable getSelected()
		{
			return mSelected;
		}

		public static Construction getSelectedConstruction()
		{
			return mSelected as Construction;
		}

		// Redraws the selection outline after the model changed: the shown parts of the selected
		// model are drawn with its outline width
		public static void refreshOutlines()
		{
			foreach (Renderer renderer in mSelected.getSelectionModel().GetComponentsInChildren<Renderer>())
			{
				renderer.material.SetFloat(ShaderProperty.Outline, mSelected.getOutlineWidth());
			}
		}

		// Whether the selected module has another module it can be linked to
		public static bool isLinkable()
		{
			if (!(mSelected is Module))
			{
				return false;
			}
			return getLinkTarget() != null;
		}

		// The closest module the selected one can be linked to, or null
		public static Selectable getLinkTarget()
		{
			Module module = mSelected as Module;
			return module != null ? Module.findLinkable(module) : null;
		}

		// buttonEnabled is false when recycling is offered but not possible now
		public static bool isDeleteable(out bool buttonEnabled)
		{
			if (mSelected == null)
			{
				buttonEnabled = false;
				return false;
			}
			return mSelected.isDeleteable(out buttonEnabled);
		}

		public static void deleteSelected()
		{
			Selectable selectable = mSelected;
			clear();
			selectable.recycle();
			selectable.destroy();
		}
	}
}

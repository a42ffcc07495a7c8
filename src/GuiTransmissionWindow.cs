/*
 * An incoming visitor transmission, with a choice to accept it: accepting calls the accept
 * callback with the window's parameter.
 */
using GuiDefinitions;
using UnityEngine;

namespace Planetbase
{
	public class GuiTransmissionWindow : GuiWindow
	{
		private VisitorEvent mEvent;
		private Callback mOnAccept;
		private object mParameter;

		public GuiTransmissionWindow(VisitorEvent visitorEvent, Callback onAccept, object parameter)
		{
			mEvent = visitorEvent;
			mOnAccept = onAccept;
			mParameter = parameter;
		}

		public override void render(GuiRenderer renderer, Rect rect)
		{
			throw new System.NotImplementedException("ships");
		}
	}
}

/*
 * An incoming visitor transmission, with a choice to accept it: the caller's words asked as a
 * yes/no question, yes calling the accept callback with the window's parameter.
 */
using GuiDefinitions;

namespace Planetbase
{
	public class GuiTransmissionWindow : GuiConfirmWindow
	{
		public GuiTransmissionWindow(VisitorEvent visitorEvent, Callback onAccept, object parameter) : base(visitorEvent.getEventType().getText(), onAccept, parameter, null, 0)
		{
		}
	}
}

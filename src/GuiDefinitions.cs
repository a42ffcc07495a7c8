/*
 * The universal callback of the interface: buttons, menus, messages and windows call it with one
 * parameter (a module type, a help id, a window...).
 */
namespace GuiDefinitions
{
	public delegate void Callback(object parameter);
}

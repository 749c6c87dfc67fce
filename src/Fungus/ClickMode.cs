/*
 * Four click modes; Disabled is 0, so it is also the default value.
 */
namespace Fungus
{
	public enum ClickMode
	{
		Disabled,
		ClickAnywhere,
		ClickOnDialog,
		ClickOnButton
	}
}

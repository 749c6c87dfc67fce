/*
 * Three module options, from UseGlobalVariables at 0 to NoFungusModule at 2.
 */
namespace Fungus
{
	public enum FungusModuleOptions
	{
		UseGlobalVariables,
		UseFungusVariable,
		NoFungusModule
	}
}

// Stand-in for the Soomla store SDK: AarkiBalanceManager.cs imports its namespaces Soomla and Soomla.Store and uses nothing from them.
// A C# namespace exists only with a type in it, so each holds an empty internal placeholder class.
namespace Soomla
{
	internal class Placeholder
	{
	}
}

namespace Soomla.Store
{
	internal class Placeholder
	{
	}
}

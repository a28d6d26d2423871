/*
 * Activation view model that adds no members, so BaseActivationVM behavior applies unchanged.
 */
using System.Reflection;

namespace TorbeRo.Shared.WPF.Activation
{
	[Obfuscation]
	public class FreewareActivationVM : BaseActivationVM
	{
	}
}

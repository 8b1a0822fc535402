/*
 * String-to-string map whose entries the Android bridge copies into a Bundle.
 */
using System.Collections.Generic;

namespace Fenralia.Sdk
{
	public class SdkParameters : Dictionary<string, string> 
	{
	}
}

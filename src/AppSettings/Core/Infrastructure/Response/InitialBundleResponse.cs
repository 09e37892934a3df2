/*
 * Holds the starting gold amount read from the initial_bundle section.
 */
using Newtonsoft.Json;

namespace Garvotor.Fenix.AppSettings.Core.Infrastructure.Response
{
	public class InitialBundleResponse
	{
		[JsonProperty("gold")]
		public int Gold;
	}
}

/*
 * Holds the integer "cost" of the another-chance option, read from JSON.
 */
using Garvotor.Fenix.AppSettings.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.AppSettings.Core.Infrastructure.Response
{
	public class AnotherChanceConfigResponse
	{
		[JsonProperty("cost")]
		public int Cost;
	}
}

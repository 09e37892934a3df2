/*
 * Holds the pay_to_refill_lives cost and wraps it in a PayToRefillLivesConfig. A missing cost
 * deserializes as 0.
 */
using Garvotor.Fenix.AppSettings.Core.Domain;
using Newtonsoft.Json;

namespace Garvotor.Fenix.AppSettings.Core.Infrastructure.Response
{
	public class PayToRefillLivesResponse
	{
		[JsonProperty("cost")]
		public int Cost;

		public PayToRefillLivesConfig ToRefillLivesConfig()
		{
			return new PayToRefillLivesConfig(Cost);
		}
	}
}

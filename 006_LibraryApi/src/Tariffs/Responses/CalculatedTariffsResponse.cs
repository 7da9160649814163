/*
 * Body of GetTariffsAsync: the calculated tariffs.
 */
namespace Library.Api.Tariffs.Responses
{
	public class CalculatedTariffsResponse
	{
		public CalculatedTariffResponse[] Tariffs { get; set; }
	}
}

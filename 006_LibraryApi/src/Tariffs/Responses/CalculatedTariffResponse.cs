/*
 * A tariff with per-user figures and availability flags added.
 */
namespace Library.Api.Tariffs.Responses
{
	public class CalculatedTariffResponse : TariffResponse
	{
		public string CriterionName { get; set; }
		public int AvailablePaidItemsInMonth { get; set; }
		public bool IsAvailablePersonalItemsUnlimited { get; set; }
		public bool IsExtendableNow { get; set; }
		public bool IsShowInviteArrow { get; set; }
		public bool IsUpgradeAvailable { get; set; }
		public bool IsSubscribeAvailable { get; set; }
		/// <summary>
		/// new hides the base TariffTerms, so reading TariffTerms through a TariffResponse
		/// reference gives the base property instead of these terms.
		/// </summary>
		public new CalculatedTariffTermResponse[] TariffTerms { get; set; }
	}
}

namespace Library.Domain.Models;

/// <summary>
/// A tariff as offered to this user: the plain tariff with its criterion, monthly paid-item
/// allowance and what the user can do with it now. Its terms carry the prices for this user.
/// </summary>
public class CalculatedTariff : Tariff
{
    public string CriterionName { get; set; }
    public int AvailablePaidItemsInMonth { get; set; }
    public bool IsAvailablePersonalItemsUnlimited { get; set; }
    public bool IsExtendableNow { get; set; }
    public bool IsShowInviteArrow { get; set; }
    public bool IsUpgradeAvailable { get; set; }
    public bool IsSubscribeAvailable { get; set; }
    public new CalculatedTariffTerm[] TariffTerms { get; set; }
}

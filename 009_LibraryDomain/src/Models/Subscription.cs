namespace Library.Domain.Models;

/// <summary>
/// The user's active subscription: its tariff, the drop and generation counters and the renewal
/// settings. A null counter means no limit was given, which is distinct from zero.
/// </summary>
public class Subscription
{
    public int? TotalDrops { get; set; }
    public int? DailyDrops { get; set; }
    public int? TotalGens { get; set; }
    public int? DailyGens { get; set; }
    public int UsedPaidItems { get; set; }
    public int MonthlyPaidItems { get; set; }
    public DateTime? UsedPaidItemsWillBeResetAt { get; set; }
    public DateTime StartedAt { get; set; }
    public DateTime? ExpiresAt { get; set; }
    public int Used { get; set; }
    public int UsedGens { get; set; }
    public Tariff Tariff { get; set; }
    public int TariffTermId { get; set; }
    public bool IsRenewal { get; set; }
    public bool IsRenewalAllowed { get; set; }
    public string RenewalCardLastFour { get; set; }
    public DateTime? RenewalStartDate { get; set; }
    public DateTime? RenewalSendMailDate { get; set; }
    public bool HasMarathonGroups { get; set; }
}

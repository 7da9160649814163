/*
 * Subscription state returned by the subscription calls and by the item drop and generation calls,
 * with usage counters, dates, tariff and renewal settings.
 */
using System;
using Library.Api.Tariffs.Responses;

namespace Library.Api.Subscriptions.Responses
{
	/// <summary>
	/// The user's subscription with its drop and generation counters.
	/// </summary>
	public class SubscriptionResponse
	{
		/// <summary>
		/// Drop and generation limits are nullable, like those on TariffTermResponse, while the
		/// used counters below are plain ints.
		/// </summary>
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
		public TariffResponse Tariff { get; set; }
		public int TariffTermId { get; set; }
		public bool IsRenewal { get; set; }
		public bool IsRenewalAllowed { get; set; }
		/// <summary>
		/// Only the last four digits of the saved card.
		/// </summary>
		public string RenewalCardLastFour { get; set; }
		public DateTime? RenewalStartDate { get; set; }
		public DateTime? RenewalSendMailDate { get; set; }
	}
}

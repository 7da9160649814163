/*
 * Starts item downloads by opening one link per item through StartProcess, then polls each item's
 * stored download state once a second until it reaches the wanted state or a time limit passes.
 * RunDownloading resets each item's state to Prepared before opening its link, and WaitAsync reads
 * the states back, so progress depends on whatever handles the link writing Started, Success or
 * Failed for that id. DownloadAsync launches the first id alone and requires it to start. It then
 * launches the rest, waits for all of them to finish and retries the ones that did not succeed
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Threading.Tasks;

using Library.Common;
using Library.Domain.Models;
using Library.Infrastructure.IO;
using Library.Logic.RegistrySettingsProvider;
using Library.OS.Registry;

namespace Library._3dsMax.Logic
{
	public partial class DownloadItemService
	{
		/// <summary>
		/// Command name placed after the command prefix in every link that RunDownloading opens.
		/// </summary>
		public const string DownloadItemCommand = "DownloadItem";

		/// <summary>
		/// Poll limit for the first item to start; the do-while in WaitAsync runs one poll more
		/// than this, so the wait is about 21 seconds.
		/// </summary>
		private const int WaitBeginDownloadingSeconds = 20;

		/// <summary>
		/// Default poll limit for each finish wait, about twenty minutes; the retry wait gets a
		/// full period of its own.
		/// </summary>
		private const int DownloadingTimeoutSeconds = 1200;

		/// <summary>
		/// Opens each link; the shell by default. A host whose shell has no handler for the scheme
		/// (Mono on Linux) sets it to start the handler with the link.
		/// </summary>
		public static Func<System.Diagnostics.ProcessStartInfo, System.Diagnostics.Process> StartProcess { get; set; } = System.Diagnostics.Process.Start;

		private readonly IRegistrySettingsProvider _registrySettingsProvider;

		public DownloadItemService()
		{
			var pathProvider = new PathProvider(new DirectoryProvider());
			this._registrySettingsProvider = new RegistrySettingsProvider(pathProvider, new RegistryProvider());
		}

		/// <summary>
		/// A null ids array is not handled here, because Any would throw.
		/// </summary>
		public async Task<DownloadItemResult> DownloadAsync(params string[] ids)
		{
			if (!ids.Any())
			{
				return DownloadItemResult.Success;
			}
			// The first id is launched alone so a link that nobody answers fails after the short
			// start wait instead of the full download timeout.
			this.RunDownloading(ids.Take(1));
			var states = await this.WaitAsync(ids.Take(1).ToArray(), DownloadItemService.IsStarted, WaitBeginDownloadingSeconds)
				.ConfigureAwait(continueOnCapturedContext: false);
			// WaitAsync maps a never-answered state to Failed, so the stored state is read again:
			// only a state the handler wrote counts as started, a Failed first item included.
			if (DownloadItemService.IsNotStarted(this._registrySettingsProvider.GetItemDownloadState(ids[0])))
			{
				return DownloadItemResult.BeginDownloadingError;
			}
			// The remaining ids are launched only once the first has started; with a single id,
			// Skip(1) launches nothing.
			this.RunDownloading(ids.Skip(1));
			// The wait covers every id, the first included, so states lines up index for index
			// with ids when the failures are picked out.
			states = await this.WaitAsync(ids, DownloadItemService.IsFinished)
				.ConfigureAwait(continueOnCapturedContext: false);
			if (states.All((ItemDownloadState state) => DownloadItemService.IsSuccess(state)))
			{
				return DownloadItemResult.Success;
			}
			// Every entry that did not succeed is retried once, an unfinished one included, so the
			// final result covers it.
			var failedItemIds = Enumerable.Range(0, states.Length).Where((int index) => !DownloadItemService.IsSuccess(states[index])).Select((int index) => ids[index])
				.ToArray();
			this.RunDownloading(failedItemIds);
			states = await this.WaitAsync(failedItemIds, DownloadItemService.IsFinished)
				.ConfigureAwait(continueOnCapturedContext: false);
			// Only the retried ids decide the result, because every other id already ended in
			// Success.
			return states.All((ItemDownloadState state) => DownloadItemService.IsSuccess(state)) ? DownloadItemResult.Success : DownloadItemResult.AnyFail;
		}

		/// <summary>
		/// Each id gets its own link launch, in order, with no wait between launches.
		/// </summary>
		private void RunDownloading(IEnumerable<string> itemIds)
		{
			foreach (var itemId in itemIds)
			{
				// A state left from an earlier launch is replaced, so only this launch's answer ends the wait.
				this._registrySettingsProvider.SetItemDownloadState(itemId, ItemDownloadState.Prepared);
				var startInfo = new System.Diagnostics.ProcessStartInfo
				{
					FileName = $"{ConfigurationTokens.CommandPrefix}//{DownloadItemService.DownloadItemCommand}?id={Uri.EscapeDataString(itemId ?? string.Empty)}",
					UseShellExecute = true
				};
				// The returned Process is not kept; the only answer read back is the stored state.
				DownloadItemService.StartProcess(startInfo);
			}
		}

		/// <summary>
		/// Returns one state per itemId, in the same order, after every entry matches
		/// isInExpectedState or the poll limit runs out.
		/// </summary>
		private async Task<ItemDownloadState[]> WaitAsync(IReadOnlyList<string> itemIds, Func<ItemDownloadState?, bool> isInExpectedState, int? downloadingTimeoutSeconds = default(int?))
		{
			var secondsPassed = 0;
			var states = this.GetItemDownloadStates(itemIds);
			do
			{
				// The delay comes before each check, so even states that already match cost one
				// second.
				await Task.Delay(TimeSpan.FromSeconds(1)).ConfigureAwait(continueOnCapturedContext: false);
				// Only entries that do not match yet are read again, and a read with no value
				// keeps the previous entry.
				foreach (var index in Enumerable.Range(0, states.Length).Where((int index) => !isInExpectedState(states[index])))
				{
					var itemId = itemIds[index];
					var itemDownloadState = this._registrySettingsProvider.GetItemDownloadState(itemId);
					if (itemDownloadState.HasValue)
					{
						states[index] = itemDownloadState.Value;
					}
				}
				if (!states.Any((ItemDownloadState? state) => !isInExpectedState(state)))
				{
					break;
				}
			}
			while (secondsPassed++ < (downloadingTimeoutSeconds ?? DownloadItemService.DownloadingTimeoutSeconds));
			// Missing and Prepared entries become Failed, so callers get only states the handler
			// wrote; Started stays Started and counts as not successful.
			return states.Select((ItemDownloadState? state) => state is null or ItemDownloadState.Prepared ? ItemDownloadState.Failed : state.Value).ToArray();
		}

		private ItemDownloadState?[] GetItemDownloadStates(IReadOnlyList<string> itemIds)
		{
			return itemIds.Select(this._registrySettingsProvider.GetItemDownloadState).ToArray();
		}

		/// <summary>
		/// True for a missing state and for any state other than Started, Success or Failed.
		/// </summary>
		private static bool IsNotStarted(ItemDownloadState? state)
		{
			return !state.HasValue || !DownloadItemService.IsStarted(state);
		}

		/// <summary>
		/// A finished state also counts as started, so an item that already failed ends the start
		/// wait.
		/// </summary>
		private static bool IsStarted(ItemDownloadState? state)
		{
			return state == ItemDownloadState.Started || DownloadItemService.IsFinished(state);
		}

		private static bool IsFinished(ItemDownloadState? state)
		{
			return DownloadItemService.IsSuccess(state) || DownloadItemService.IsFailed(state);
		}

		private static bool IsSuccess(ItemDownloadState? state)
		{
			return state == ItemDownloadState.Success;
		}

		private static bool IsFailed(ItemDownloadState? state)
		{
			return state == ItemDownloadState.Failed;
		}
	}
}

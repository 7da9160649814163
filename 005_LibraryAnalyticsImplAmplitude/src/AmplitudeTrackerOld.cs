/*
 * Sends analytics events to Amplitude through AmplitudeService and attaches user and device
 * properties on first use. The constructor opens a local storage file, lets the service load
 * events saved there, and then deletes the file. SaveEvents writes pending events back to that
 * file through Uninitialize. Identification is lazy: tracking and property methods check
 * IsNotIdentified, then under _asyncActionLock await IdentifyUserAsync, which builds the shared
 * _user and _device and sends them once. Later updates change those same objects and send Identify
 * again, and Dispose clears them and disposes the service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AmplitudeSharp;
using Library.Analytics.Amplitude;
using Library.Analytics.Amplitude.Providers;
using Library.Analytics.Providers;
using Library.Infrastructure.Application;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.Identity;
using Library.Infrastructure.IO;
using Library.Infrastructure.OperationSystem;
using Nito.AsyncEx;

namespace Library.Analytics.Impl.Amplitude
{
	public class AmplitudeTrackerOld : IDisposable, IAmplitudeTracker
	{
		private const string ApiKey = "YOUR_AMPLITUDE_API_KEY";
		private const string AmplitudeOfflineStorageFileName = "amplitudeStorageOld.json";

		/// <summary>
		/// Two locks are needed because AsyncLock is not reentrant: IdentifyUserAsync is awaited
		/// while _asyncActionLock is held, so it guards itself with the separate _asyncIdentifyLock
		/// instead of deadlocking on the first one.
		/// </summary>
		private readonly AsyncLock _asyncActionLock = new AsyncLock();
		private readonly AsyncLock _asyncIdentifyLock = new AsyncLock();

		private readonly IFileProvider _fileProvider;
		private readonly IOsInfoProvider _osInfoProvider;
		private readonly IIdentityProvider _identityProvider;
		private readonly ILanguageProvider _languageProvider;
		private readonly IUtmParametersProvider _utmParametersProvider;
		private readonly IApplicationVersionProvider _applicationVersionProvider;

		private readonly AmplitudeService _amplitudeService;
		private readonly string _amplitudeOfflineStorageFilePath;

		/// <summary>
		/// Only IdentifyUserAsync sets this, and nothing resets it; after Dispose nulls _user and
		/// _device, IsNotIdentified reports true again even though the flag stays set.
		/// </summary>
		private bool _isIdentified;


		private UserProperties _user;
		private DeviceProperties _device;

		public AmplitudeTrackerOld(
			IFileProvider fileProvider,
			IPathProvider pathProvider,
			IOsInfoProvider osInfoProvider,
			IIdentityProvider identityProvider,
			ILanguageProvider languageProvider,
			IUtmParametersProvider utmParametersProvider,
			IApplicationVersionProvider applicationVersionProvider)
		{
			_fileProvider = fileProvider;
			_osInfoProvider = osInfoProvider;
			_identityProvider = identityProvider;
			_languageProvider = languageProvider;
			_utmParametersProvider = utmParametersProvider;
			_applicationVersionProvider = applicationVersionProvider;

			// The file sits in the application's local data folder, and the same path is reused by
			// the constructor's delete and by SaveEvents.
			_amplitudeOfflineStorageFilePath = pathProvider
				.Combine(pathProvider.GetLocalAppDataWithFolderPath(), AmplitudeOfflineStorageFileName);

			// The service reads the saved events from the storage file, which is closed before it
			// is deleted below; if the open fails it gets null and runs without persistence.
			using (var persistenceStream = GetPersistenceStream())
			{
				_amplitudeService = AmplitudeService.Initialize(apiKey: ApiKey,
					onError: null,
					persistDataStream: persistenceStream);
			}

			// WARNING! Amplitude doesnt destroy data instantly, to minimyze forence data corruption in case of crash we need to delete the storage and start fresh
			_fileProvider.Delete(_amplitudeOfflineStorageFilePath);
		}

		#region Implementation of IAmplitudeTracker

		private async Task IdentifyUserAsync()
		{
			if (_isIdentified)
			{
				return;
			}

			// The check is repeated after acquiring the lock because another caller may have
			// completed identification while this one was waiting.
			using (await _asyncIdentifyLock.LockAsync()
				.ConfigureAwait(false))
			{
				if (_isIdentified)
				{
					return;
				}

				var userId = await _identityProvider.GetHardwareIdAsync()
					.ConfigureAwait(false);

				// _user and _device are set before _isIdentified, which IsNotIdentified also
				// reads, so it turns false only once Identify below has been called.
				_user = new UserProperties
				{
					UserId = userId,
					AppVersion = _applicationVersionProvider.GetVersion()
				};
				_device = new DeviceProperties
				{
					OSName = _osInfoProvider.GetName(),
					Platform = _osInfoProvider.GetProcessorName(),
					Language = _languageProvider.GetLanguage()
				};

				// A failed UTM lookup only leaves the UTM fields out; identification still goes
				// ahead without them.
				var utmParametersTryResult = _utmParametersProvider
					.GetUtmParameters();

				// These writes cast ExtraProperties to Dictionary and assign fixed keys, so a
				// repeated identification overwrites the values instead of adding duplicates.
				if (!utmParametersTryResult.IsFaulted)
				{
					((Dictionary<string, object>)_user.ExtraProperties)["UtmSource"] = utmParametersTryResult.Value
						.UtmSource;
					((Dictionary<string, object>)_user.ExtraProperties)["UtmMedium"] = utmParametersTryResult.Value
						.UtmMedium;
					((Dictionary<string, object>)_user.ExtraProperties)["UtmCampaign"] = utmParametersTryResult.Value
						.UtmCampaign;
					((Dictionary<string, object>)_user.ExtraProperties)["UtmContent"] = utmParametersTryResult.Value
						.UtmContent;
					((Dictionary<string, object>)_user.ExtraProperties)["UtmTerm"] = utmParametersTryResult.Value
						.UtmTerm;
					((Dictionary<string, object>)_user.ExtraProperties)["UtmDecodedString"] = utmParametersTryResult.Value
						.DecodedString;
				}

				_amplitudeService.Identify(userProperties: _user,
					deviceProperties: _device);

				_isIdentified = true;
			}
		}

		public Task UpdateAccountIdAsync(string accountId)
		{
			return Task.FromResult(true);
		}

		public Task UpdateUtmAsync(UtmParameters utmParameters)
		{
			return Task.FromResult(true);
		}

		/// <summary>
		/// Each call overwrites any existing value under the same key and then sends the whole user
		/// and device property set again, not just the changed field.
		/// </summary>
		public async Task AddOrUpdateUserFieldAsync(string key, object property)
		{
			using (await _asyncActionLock.LockAsync()
				.ConfigureAwait(false))
			{
				if (IsNotIdentified())
				{
					await IdentifyUserAsync()
						.ConfigureAwait(false);
				}

				((Dictionary<string, object>)_user.ExtraProperties)[key] = property;

				_amplitudeService.Identify(userProperties: _user,
					deviceProperties: _device);
			}
		}

		public void TrackEvent(AmplitudeConstants eventName)
		{
			TrackEvent(eventName, null);
		}

		/// <summary>
		/// The caller does not wait; this returns before identification and sending have finished.
		/// </summary>
		public void TrackEvent(AmplitudeConstants eventName, object properties)
		{
			TrackEventInternalAsync(eventName, properties).FireAndForgetSafeAsync();
		}

		private async Task TrackEventInternalAsync(AmplitudeConstants eventName, object properties)
		{
			// This checks without the lock first, so once identified, events skip locking
			// entirely; only the Track call runs outside any lock.
			if (IsNotIdentified())
			{
				using (await _asyncActionLock.LockAsync()
					.ConfigureAwait(false))
				{
					if (IsNotIdentified())
					{
						await IdentifyUserAsync()
							.ConfigureAwait(false);
					}
				}
			}

			_amplitudeService.Track(eventName.ToString(), properties);
		}

		/// <summary>
		/// This follows the same identification path as TrackEventInternalAsync but awaits
		/// TrackAsync, so the caller can observe when sending completes.
		/// </summary>
		public async Task TrackEventAsync(AmplitudeConstants eventName, object properties = null)
		{
			if (IsNotIdentified())
			{
				using (await _asyncActionLock.LockAsync()
					.ConfigureAwait(false))
				{
					if (IsNotIdentified())
					{
						await IdentifyUserAsync()
							.ConfigureAwait(false);
					}
				}
			}

			await _amplitudeService.TrackAsync(eventName.ToString(), properties)
				.ConfigureAwait(false);
		}

		public void SaveEvents()
		{
			// Persists pending events to a fresh stream on the same file, closed once written; if
			// the file is open elsewhere the stream is null.
			using (var persistenceStream = GetPersistenceStream())
			{
				_amplitudeService.Uninitialize(persistenceStream);
			}
		}

		public async Task UpdateLanguageAsync()
		{
			using (await _asyncActionLock.LockAsync()
				.ConfigureAwait(false))
			{
				// When not yet identified, identification already takes the current language.
				if (IsNotIdentified())
				{
					await IdentifyUserAsync()
						.ConfigureAwait(false);

					return;
				}

				// This updates the existing device object in place, so later Identify calls from
				// other methods also carry the new language.
				_device.Language = _languageProvider.GetLanguage();

				_amplitudeService.Identify(userProperties: _user,
					deviceProperties: _device);
			}
		}

		#endregion

		/// <summary>
		/// FileShare.None makes a second open of the file fail while a stream is held; that failure
		/// and any other exception from Open yield null.
		/// </summary>
		private FileStream GetPersistenceStream()
		{
			try
			{
				return _fileProvider.Open(_amplitudeOfflineStorageFilePath,
					FileMode.OpenOrCreate,
					FileAccess.ReadWrite,
					FileShare.None);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Checking the two objects as well as the flag makes the state count as not identified
		/// after Dispose has cleared them.
		/// </summary>
		private bool IsNotIdentified()
		{
			return !_isIdentified
				|| _user == null
				|| _device == null;
		}

		/// <summary>
		/// This reads every runtime property of obj by reflection; for example, an object with
		/// properties A and B yields {"A": its value, "B": its value}, while a null obj or one with
		/// no properties yields null.
		/// </summary>
		private static IReadOnlyDictionary<string, object> ToDictionary<T>(T obj)
		{
			var dictionary = obj?.GetType()
				.GetRuntimeProperties()
				.ToDictionary(s => s.Name,
					s => s.GetValue(obj, null));

			return dictionary == null || dictionary.Count == 0
				? null
				: dictionary;
		}

		/// <summary>
		/// The service is disposed without a call to SaveEvents, so persisting pending events is
		/// left to the caller beforehand.
		/// </summary>
		public void Dispose()
		{
			_user = null;
			_device = null;

			_amplitudeService.Dispose();
		}
	}
}

/*
 * Reads the installer path from the registry, splits its file name without extension on '_', and
 * tries each segment in order as a base64 encoding of a URL-encoded, '~'-separated list of UTM
 * fields. The first segment that decodes becomes the result. A missing registry value, no
 * decodable segment, or any exception produces a failed TryResult instead of throwing.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Text.RegularExpressions;
using Library.Analytics.Amplitude.Providers;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;
using Library.OS.Registry;
using Library.Infrastructure;

namespace Library.Analytics.Impl.Amplitude.Providers
{
	public class UtmParametersProvider : IUtmParametersProvider
	{
		/// <summary>
		/// The pattern matches a run of at least three base64-alphabet characters plus up to three
		/// '='; only the first match inside a segment is used.
		/// </summary>
		private const string InstallerNameWithBase64Pattern = @"(?<base64>([A-Za-z0-9+\/]{3,}){1}={0,3})";
		private const string InstallerFullPathRegKeyName = "InstallerFullPath";
		
		private readonly IPathProvider _pathProvider;	
		private readonly IRegistryAppSettingsProvider _registryAppSettingsProvider;

		public UtmParametersProvider(IPathProvider pathProvider, IRegistryAppSettingsProvider registryAppSettingsProvider)
		{
			_pathProvider = pathProvider;
			_registryAppSettingsProvider = registryAppSettingsProvider;
		}

		public TryResult<UtmParameters> GetUtmParameters()
		{
			try
			{
				var tryGetInstallerFullPath = _registryAppSettingsProvider.TryGetValue(InstallerFullPathRegKeyName);

				if (!tryGetInstallerFullPath.IsFound)
				{   
					return new Exception("InstallerFullPath not found").ToFailedTryResult();
				}

				var result = _pathProvider.GetFileNameWithoutExtension(tryGetInstallerFullPath.Value)
					.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries)
					.Select(DecodeUtmParameters)
					.FirstOrDefault(w => w != null);
				
				return result != null
					? (TryResult<UtmParameters>)result
					: new Exception("No encoded data").ToFailedTryResult();
			}
			catch(Exception e)
			{
				return e.ToFailedTryResult();
			}
		}

		/// <summary>
		/// This returns null for any segment that does not match, is not valid base64, or splits
		/// into fewer than five fields, so the caller moves on to the next segment.
		/// </summary>
		private static UtmParameters DecodeUtmParameters(string encodedString)
		{
			try
			{
				
				var match = Regex.Match(encodedString, InstallerNameWithBase64Pattern);

				if (!match.Success)
				{
					return null;
				}

				var base64 = match.Groups["base64"].Value;
				
				// Padding brings the length up to a multiple of four: a 10-character match gets (4
				// - 10 % 4) % 4 = 2 '=' added, while an 8-character match gets (4 - 0) % 4 = 0.
				var encodedBytes = Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '='));

				var rawString = HttpUtility.UrlDecode(Encoding.UTF8.GetString(encodedBytes));

				// Items beyond the fifth are ignored; fewer than five throws on indexing, which
				// the catch turns into null.
				var splitedItems = rawString.Split('~');

				//V2P5~trial~-SMNvaf~shop.example_SalesAssistant~AddinInsert
				return new UtmParameters
				{
					UtmSource = splitedItems[0],
					UtmMedium = splitedItems[1],
					UtmCampaign = splitedItems[2],
					UtmContent = splitedItems[3],
					UtmTerm = splitedItems[4],
					DecodedString = rawString
				};
			}
			catch
			{
				return null;
			}
		}
	}
}

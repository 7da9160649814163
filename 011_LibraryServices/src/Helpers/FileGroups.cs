/*
 * Splits files, in their given order, into consecutive groups whose summed lengths stay within the
 * byte limit; a single oversized file forms its own group, and empty input yields one empty group.
 */
using System.Collections.Generic;
using System.Linq;
using Library.Services.Helpers;
using Pri.LongPath;

namespace Library.Services.Helpers
{
	public static class FileGroups
	{
		public static IEnumerable<ICollection<FileInfo>> Split(IEnumerable<FileInfo> files, long fileGroupSize)
		{
			var parts = new List<FileInfo>();

			foreach (var file in files)
			{
				if (parts.Any())
				{
					if (parts.Sum(f => f.Length) + file.Length > fileGroupSize)
					{
						yield return parts;
						parts = new List<FileInfo>();
					}
				}

				parts.Add(file);
			}

			yield return parts;
		}
	}
}

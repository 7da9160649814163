/*
 * Request body for a collection, with Name as its only data contract member.
 */
using System.Runtime.Serialization;

namespace Library.Api.Collections.Requests
{
	[DataContract]
	public class CollectionRequest
	{
		[DataMember]
		public string Name { get; set; }
	}
}

/*
 * Plugs Newtonsoft Json.NET into RestSharp as both serializer and deserializer for JSON content
 * types; ApiBase registers it on every client it builds.
 */
using System.Linq;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Serializers;

namespace Library.Api.Abstract
{
	public class JsonNetSerializer : IRestSerializer, ISerializer, IDeserializer
	{
		public ISerializer Serializer => this;
		public IDeserializer Deserializer => this;
		public string[] AcceptedContentTypes => ContentType.JsonAccept;

		public SupportsContentType SupportsContentType =>
			contentType => AcceptedContentTypes.Contains(contentType.Value);

		public ContentType ContentType { get; set; } = ContentType.Json;
		public DataFormat DataFormat => DataFormat.Json;

		public string? Serialize(Parameter parameter)
		{
			return Serialize(parameter.Value);
		}

		public string? Serialize(object? obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		public T? Deserialize<T>(RestResponse response)
		{
			// True only when Content is null: a null Content makes the comparison null, which is
			// not false, while any non-null string compares as false.
			if (response.Content?.Equals(null) != false)
			{
				return default;
			}

			return JsonConvert.DeserializeObject<T>(response.Content);
		}
	}
}

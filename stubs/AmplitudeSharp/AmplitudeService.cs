// Stand-in for the AmplitudeSharp analytics client (not served here): queues identify and track calls, restores the queue from and saves it to the caller's persist stream; nothing is sent.
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AmplitudeSharp
{
    public class UserProperties
    {
        public string UserId { get; set; }
        public string AppVersion { get; set; }
        public IDictionary<string, object> ExtraProperties { get; } = new Dictionary<string, object>();
    }

    public class DeviceProperties
    {
        public string OSName { get; set; }
        public string Platform { get; set; }
        public string Language { get; set; }
    }

    public class AmplitudeService : IDisposable
    {
        private readonly List<JObject> _queue = new List<JObject>();
        private string _userId;

        /// <summary>
        /// Restores the events a previous run saved into persistDataStream; the stream stays the caller's.
        /// </summary>
        public static AmplitudeService Initialize(string apiKey, Action<Exception> onError = null, Stream persistDataStream = null)
        {
            var service = new AmplitudeService();
            try
            {
                if (persistDataStream != null && persistDataStream.Length > 0)
                {
                    using (var reader = new StreamReader(persistDataStream, Encoding.UTF8, false, 4096, true))
                    {
                        service._queue.AddRange(JsonConvert.DeserializeObject<List<JObject>>(reader.ReadToEnd()));
                    }
                }
            }
            catch (Exception ex)
            {
                onError?.Invoke(ex);
            }

            return service;
        }

        public void Identify(UserProperties userProperties, DeviceProperties deviceProperties)
        {
            _userId = userProperties.UserId;
            Enqueue("$identify", new JObject
            {
                ["user_properties"] = JToken.FromObject(userProperties),
                ["device_properties"] = JToken.FromObject(deviceProperties)
            });
        }

        public void Track(string eventName, object properties)
        {
            Enqueue(eventName, new JObject { ["event_properties"] = properties == null ? null : JToken.FromObject(properties) });
        }

        public Task TrackAsync(string eventName, object properties)
        {
            Track(eventName, properties);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Writes the queued events into persistStream in place of what it held.
        /// </summary>
        public void Uninitialize(Stream persistStream)
        {
            if (persistStream == null)
            {
                return;
            }

            lock (_queue)
            {
                var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(_queue));
                persistStream.SetLength(0);
                persistStream.Write(bytes, 0, bytes.Length);
                persistStream.Flush();
            }
        }

        public void Dispose()
        {
            // Nothing is held open: the queue lives in memory until Uninitialize saves it.
        }

        private void Enqueue(string eventType, JObject item)
        {
            item["event_type"] = eventType;
            item["user_id"] = _userId;
            item["time"] = DateTime.UtcNow;
            lock (_queue)
            {
                _queue.Add(item);
            }
        }
    }
}

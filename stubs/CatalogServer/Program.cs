// Stand-in for the catalogue server: an HTTP server on 127.0.0.1 answering the routes the API classes call.
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CatalogServer
{
	public class HttpError : Exception
	{
		public readonly int Status;
		public HttpError(int status, string message) : base(message) => Status = status;
	}

	/// <summary>
	/// Bytes sent as they are (archives, images, files).
	/// </summary>
	public class Raw
	{
		public byte[] Bytes;
		public string ContentType;
		public int Status = 200;
	}

	/// <summary>
	/// One request: route arguments, query and form fields (one list), files, JSON body and the signed-in user.
	/// </summary>
	public class Request
	{
		public string Method, BaseUrl, Token;
		public byte[] Body;
		public JObject Json;
		public User User;
		public readonly Dictionary<string, string> Args = new Dictionary<string, string>();
		public readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
		public readonly List<(string Name, string FileName, byte[] Bytes)> Files = new List<(string, string, byte[])>();

		public string this[string name] => Args.TryGetValue(name, out var value) ? value : List(name).FirstOrDefault();

		/// <summary>
		/// Values sent as name, name[] or name[i].
		/// </summary>
		public List<string> List(string name) => Fields.Where(f => Is(f.Key, name)).Select(f => f.Value).ToList();

		public List<(string Name, string FileName, byte[] Bytes)> FilesOf(string name) => Files.Where(f => Is(f.Name, name)).ToList();

		public bool Has(string name) => Fields.Any(f => Is(f.Key, name));

		public int? Int(string name) => int.TryParse(this[name], out var value) ? value : (int?)null;

		public bool Bool(string name) => this[name] is string value && (value.Equals("true", StringComparison.OrdinalIgnoreCase) || value == "1");

		public User NeedUser => User ?? throw new HttpError(401, "Unauthorized");

		private static bool Is(string key, string name) =>
			key.Equals(name, StringComparison.OrdinalIgnoreCase) || Regex.IsMatch(key, "^" + Regex.Escape(name) + @"\[\d*\]$", RegexOptions.IgnoreCase);
	}

	public partial class Program
	{
		/// <summary>
		/// The API key the server wants; when not set (CATALOG_API_KEY), any non-empty key is accepted.
		/// </summary>
		public static string ApiKey = Environment.GetEnvironmentVariable("CATALOG_API_KEY");

		private readonly Catalog _data = new Catalog();
		private readonly List<(string Method, string[] Pattern, bool NeedsUser, Func<Request, object> Handle)> _routes =
			new List<(string, string[], bool, Func<Request, object>)>();
		private readonly HttpListener _listener = new HttpListener();

		public static void Main(string[] args)
		{
			// Served as the update's installer too: run silently (/S), it only leaves a mark beside itself.
			if (args.Length > 0 && args[0] == "/S")
			{
				File.WriteAllText(typeof(Program).Assembly.Location + ".ran", string.Join(" ", args));
				return;
			}

			var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
			Start(port);
			Console.WriteLine($"Catalogue server on http://127.0.0.1:{port}/");
			Thread.Sleep(Timeout.Infinite);
		}

		public static Program Start(int port)
		{
			var program = new Program();
			program.MapRoutes();
			program._listener.Prefixes.Add($"http://127.0.0.1:{port}/");
			program._listener.Start();
			new Thread(program.Listen) { IsBackground = true }.Start();
			return program;
		}

		public void Stop() => _listener.Close();

		private void Listen()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = _listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Serve(context));
			}
		}

		private void Map(string method, string pattern, bool needsUser, Func<Request, object> handle) =>
			_routes.Add((method, pattern.Split('/'), needsUser, handle));

		private void Serve(HttpListenerContext context)
		{
			var status = 200;
			object result;
			try
			{
				lock (_data)
					result = Dispatch(context.Request);
			}
			catch (HttpError error)
			{
				status = error.Status;
				result = Fail(error.Message);
			}
			catch (Exception exception)
			{
				status = 500;
				result = Fail(exception.Message);
			}

			try
			{
				Write(context, status, result);
			}
			catch (Exception)
			{
				// The client went away.
			}
		}

		private object Dispatch(HttpListenerRequest http)
		{
			var path = http.Url.AbsolutePath.Trim('/');
			var isApi = path.StartsWith("api/", StringComparison.OrdinalIgnoreCase);
			var key = http.Headers["X-API-KEY"];
			if (isApi && (string.IsNullOrEmpty(key) || ApiKey != null && key != ApiKey))
				throw new HttpError(401, "Bad API key");

			var request = new Request { Method = http.HttpMethod, BaseUrl = http.Url.GetLeftPart(UriPartial.Authority) + "/" };
			var method = request.Method == "HEAD" ? "GET" : request.Method;
			var segments = path.Split('/').Select(Uri.UnescapeDataString).ToArray();
			var route = _routes.FirstOrDefault(r => r.Method == method && Matches(r.Pattern, segments, request.Args));
			if (route.Handle == null)
				throw new HttpError(404, "No route " + method + " " + path);

			var authorization = http.Headers["Authorization"];
			if (!string.IsNullOrEmpty(authorization))
			{
				var token = authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? authorization.Substring(7).Trim() : authorization;
				request.Token = token;
				request.User = _data.Users.FirstOrDefault(u => u.Tokens.Contains(token)) ?? throw new HttpError(401, "Unknown token");
			}
			if (route.NeedsUser && request.User == null)
				throw new HttpError(401, "Unauthorized");

			using (var stream = new MemoryStream())
			{
				http.InputStream.CopyTo(stream);
				request.Body = stream.ToArray();
			}
			foreach (var name in http.QueryString.AllKeys.Where(k => k != null))
			foreach (var value in http.QueryString.GetValues(name))
				request.Fields.Add(new KeyValuePair<string, string>(name, value));
			ReadBody(request, http.ContentType ?? "");

			return route.Handle(request);
		}

		private static bool Matches(string[] pattern, string[] segments, Dictionary<string, string> args)
		{
			args.Clear();
			if (pattern.Length != segments.Length)
				return false;
			for (var i = 0; i < pattern.Length; i++)
			{
				if (pattern[i].StartsWith("{"))
					args[pattern[i].Trim('{', '}')] = segments[i];
				else if (!pattern[i].Equals(segments[i], StringComparison.OrdinalIgnoreCase))
					return false;
			}
			return true;
		}

		private static void ReadBody(Request request, string contentType)
		{
			var body = request.Body;
			if (contentType.StartsWith("application/json", StringComparison.OrdinalIgnoreCase) && body.Length > 0)
			{
				request.Json = JToken.Parse(Encoding.UTF8.GetString(body)) as JObject;
			}
			else if (contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
			{
				foreach (var pair in Encoding.UTF8.GetString(body).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
				{
					var parts = pair.Split(new[] { '=' }, 2);
					request.Fields.Add(new KeyValuePair<string, string>(Decode(parts[0]), parts.Length > 1 ? Decode(parts[1]) : ""));
				}
			}
			else if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
			{
				var boundary = Encoding.ASCII.GetBytes("--" + Regex.Match(contentType, "boundary=\"?([^\";]+)").Groups[1].Value);
				var position = IndexOf(body, boundary, 0);
				while (position >= 0)
				{
					var start = position + boundary.Length + 2;
					var next = IndexOf(body, boundary, start);
					var headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
					if (next < 0 || headerEnd < 0)
						break;
					var headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
					var data = new byte[next - 2 - (headerEnd + 4)];
					Array.Copy(body, headerEnd + 4, data, 0, data.Length);
					var name = Regex.Match(headers, ";\\s*name=\"?([^\";\r\n]+)").Groups[1].Value;
					var fileName = Regex.Match(headers, ";\\s*filename=\"?([^\";\r\n]+)");
					if (fileName.Success)
						request.Files.Add((name, fileName.Groups[1].Value, data));
					else
						request.Fields.Add(new KeyValuePair<string, string>(name, Encoding.UTF8.GetString(data)));
					position = next;
				}
			}
		}

		private static string Decode(string value) => Uri.UnescapeDataString(value.Replace('+', ' '));

		private static int IndexOf(byte[] data, byte[] part, int from)
		{
			for (var i = from; i <= data.Length - part.Length; i++)
			{
				var j = 0;
				while (j < part.Length && data[i + j] == part[j])
					j++;
				if (j == part.Length)
					return i;
			}
			return -1;
		}

		private static void Write(HttpListenerContext context, int status, object result)
		{
			var response = context.Response;
			var raw = result as Raw ?? new Raw
			{
				Bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result)),
				ContentType = "application/json; charset=utf-8",
			};
			var bytes = raw.Bytes;
			var offset = 0;
			if (status == 200)
				status = raw.Status;
			// Downloads may resume: "Range: bytes=N-" sends the tail from N.
			var range = Regex.Match(context.Request.Headers["Range"] ?? "", @"bytes=(\d+)-");
			if (status == 200 && result is Raw && range.Success)
			{
				offset = Math.Min(int.Parse(range.Groups[1].Value), bytes.Length);
				status = 206;
				response.AddHeader("Content-Range", $"bytes {offset}-{bytes.Length - 1}/{bytes.Length}");
			}
			response.StatusCode = status;
			response.ContentType = raw.ContentType;
			response.ContentLength64 = bytes.Length - offset;
			if (context.Request.HttpMethod != "HEAD")
				response.OutputStream.Write(bytes, offset, bytes.Length - offset);
			response.Close();
		}

		private void MapRoutes()
		{
			var d = _data;

			Map("GET", "api/v1/ping", false, r => Ok("pong"));

			// Items.
			Map("GET", "api/v1/items/info", false, r =>
			{
				var items = d.Visible(r.User, r.Int("CategoryId"), r.Bool("WithArchived"));
				return Ok(new
				{
					PartsCount = (items.Count + Catalog.PageSize - 1) / Catalog.PageSize,
					TotalCount = items.Count,
					LastUpdateAt = items.Select(i => i.UpdatedAt).Concat(new[] { d.DeletedAt }).Max(),
				});
			});
			Map("GET", "api/v1/items/part", false, r => Ok(d.Visible(r.User, r.Int("CategoryId"), r.Bool("WithArchived"))
				.Skip((r.Int("page") ?? 0) * Catalog.PageSize).Take(Catalog.PageSize).Select(i => d.Out(i, r.User))));
			Map("GET", "api/v1/items/owned", true, r => Ok(d.Visible(r.User, r.Int("CategoryId"), true)
				.Where(i => i.Owner == r.User.Id).Select(i => d.Out(i, r.User))));
			Map("POST", "api/v1/items/search", false, r => Ok(d.Search(r.User, r.Int("CategoryId"), r["SearchQuery"],
					r.List("ColorIndexes").Select(int.Parse).ToArray(), r.FilesOf("ImageFile").Select(f => f.Bytes).FirstOrDefault())
				.OrderByDescending(found => (double)found["Score"])));
			Map("GET", "api/v1/items/properties", false, r => Ok(d.Properties));
			Map("GET", "api/v1/items/IsModelExist", false, r => Exists(d.Items.Where(i => !i.Personal), r));
			Map("POST", "api/v1/items/TempLink", true, NewTempLink);
			Map("DELETE", "api/v1/items/TempLink", true, DeleteTempLink);
			Map("POST", "api/v1/items/drop", true, r => Drop(r, i => !i.Personal && (i.AccessStatus == 0 || i.Owner == r.User.Id
				|| i.AccessStatus < 3 && (int)d.Tariff(r.User)["Order"] >= i.AccessStatus)));
			Map("POST", "api/v1/items/dropFree", true, r => Drop(r, i => !i.Personal && i.AccessStatus == 0));
			Map("POST", "api/v1/items/dropPaid", true, r => Drop(r, i => !i.Personal && i.AccessStatus == 3 && i.Owner == r.User.Id));
			Map("POST", "api/v1/items/dropPersonal", true, r => Drop(r, i => i.Personal && (i.Owner == r.User.Id || i.CanBeShared)));
			Map("POST", "api/v1/items/gen", true, r =>
			{
				if (d.Subscription(r.User).Value<int?>("DailyGens") is int daily && r.User.UsedGens >= daily)
					throw new HttpError(403, "Generation limit reached");
				r.User.UsedGens++;
				return Ok(d.Subscription(r.User));
			});
			Map("POST", "api/v1/items/parseDraft", true, r =>
			{
				if (!Uri.TryCreate(r["externalItemLink"], UriKind.Absolute, out var link))
					throw new HttpError(400, "Bad externalItemLink");
				var externalId = link.Segments.Last().Trim('/');
				var item = new Item
				{
					Id = Guid.NewGuid().ToString(), Owner = r.User.Id, CreatedBy = r["author"], ActiveStatus = 4, CategoryId = r.Int("categoryId") ?? 0,
					Name = externalId.Replace('-', ' ').Replace('_', ' '), EnglishName = externalId.Replace('-', ' ').Replace('_', ' '),
					CustomProps = new JObject { ["ExternalItemId"] = externalId, ["ExternalItemLink"] = link.ToString(), ["DraftCreatedByUserId"] = r.User.Id },
				};
				d.Items.Add(item);
				return Ok(d.Out(item, r.User));
			});
			Map("POST", "api/v1/items", true, r => Upload(r, false));
			Map("GET", "api/v1/items/{id}", false, r => Ok(d.Out(CatalogueItem(r), r.User)));
			Map("DELETE", "api/v1/items/{id}", true, r => Delete(OwnItem(r, false)));
			Map("GET", "api/v1/items/{id}/article", false, r => Ok(new { CatalogueItem(r).Article }));
			Map("GET", "api/v1/items/{id}/tags", false, r =>
			{
				var item = CatalogueItem(r);
				var category = d.Categories.FirstOrDefault(c => c.Id == item.CategoryId);
				var parent = d.Categories.FirstOrDefault(c => c.Id == category?.CategoryId);
				return Ok(new { ItemTags = Names(item.Tags), CategoryTags = Names(category?.Tags), CategoryTagsB = Names(parent?.Tags), CategoryTagsC = Names(null) });
			});
			Map("GET", "api/v1/items/{id}/link", false, r => Link(CatalogueItem(r), r));
			Map("PUT", "api/v1/items/{id}/updateModel", true, r => Update(OwnItem(r, false), r));
			Map("PUT", "api/v1/items/{id}/uploadItemData", true, r =>
			{
				var item = OwnItem(r, false);
				item.DataFiles.AddRange(r.FilesOf("itemDataFiles").Select(f => f.FileName));
				item.UpdatedAt = DateTime.UtcNow;
				return Ok(d.Out(item, r.User));
			});
			Map("PUT", "api/v1/items/{id}/updateAdditionalImages", true, r => Images(OwnItem(r, false), r));
			Map("GET", "api/v1/items/{id}/voting", false, r => Voting(CatalogueItem(r), r.User));
			Map("POST", "api/v1/items/{id}/vote", true, r =>
			{
				var item = CatalogueItem(r);
				var direction = Math.Sign(r.Json?.Value<int?>("Direction") ?? 0);
				if (direction == 0)
					item.Votes.Remove(r.User.Id);
				else
					item.Votes[r.User.Id] = direction;
				return Voting(item, r.User);
			});

			// Personal items.
			Map("GET", "api/v1/personalItems", true, r => Ok(d.Items.Where(i => i.Personal && i.Owner == r.User.Id).Select(i => d.Out(i, r.User))));
			Map("GET", "api/v1/personalItems/IsModelExist", true, r => Exists(d.Items.Where(i => i.Personal && i.Owner == r.User.Id), r));
			Map("POST", "api/v1/personalItems/TempLink", true, NewTempLink);
			Map("DELETE", "api/v1/personalItems/TempLink", true, DeleteTempLink);
			Map("POST", "api/v1/personalItems", true, r => Upload(r, true));
			Map("GET", "api/v1/personalItems/{id}", true, r => Ok(d.Out(PersonalItem(r), r.User)));
			Map("DELETE", "api/v1/personalItems/{id}", true, r => Delete(OwnItem(r, true)));
			Map("GET", "api/v1/personalItems/{id}/link", true, r => Link(PersonalItem(r), r));
			Map("PUT", "api/v1/personalItems/{id}/updateModel", true, r => Update(OwnItem(r, true), r));
			Map("PUT", "api/v1/personalItems/{id}/updateAdditionalImages", true, r => Images(OwnItem(r, true), r));
			Map("POST", "api/v1/personalItems/{id}/share", true, r => Share(OwnItem(r, true), true, r));
			Map("DELETE", "api/v1/personalItems/{id}/share", true, r => Share(OwnItem(r, true), false, r));
			Map("POST", "api/v1/personalItems/{id}/copy", true, r =>
			{
				var source = PersonalItem(r);
				var copy = Create(r, true);
				foreach (var field in typeof(Item).GetFields().Where(f => !new[] { "Id", "Owner", "CreatedAt", "Images", "Votes", "DataFiles", "CanBeShared", "CustomProps" }.Contains(f.Name)))
					field.SetValue(copy, field.GetValue(source));
				copy.CustomProps = (JObject)source.CustomProps.DeepClone();
				foreach (var image in source.Images)
					d.AddPicture(copy, image.Bytes, image.LargeExt);
				d.Items.Add(copy);
				return Ok(d.Out(copy, r.User));
			});

			// Images: the same bytes for every size.
			Map("GET", "api/v1/images/item/{id}", false, r => Picture(CatalogueItem(r).Picture));
			Map("GET", "api/v1/images/itemImage/{id}", false, r => Picture(ImageOf(r, i => !i.Personal)));
			Map("GET", "api/v1/images/personalItem/{id}", true, r => Picture(PersonalItem(r).Picture));
			Map("GET", "api/v1/images/personalItemImage/{id}", true, r => Picture(ImageOf(r, i => i.Personal && (i.Owner == r.User.Id || i.CanBeShared))));
			Map("GET", "api/v1/images/category/{id}", false, r =>
			{
				var category = Found(d.Categories.FirstOrDefault(c => c.Id.ToString() == r["id"]), "Category");
				return Picture(Catalog.Png((byte)(category.Id * 40), 200, (byte)(category.Id * 10)));
			});

			// The network check's probe.
			Map("GET", "generate_204", false, r => new Raw { Bytes = new byte[0], ContentType = "text/plain", Status = 204 });

			// Files: archives, temp uploads and the update; plain links, no API key.
			Map("GET", "files/setup.exe", false, r => new Raw { Bytes = Catalog.Installer, ContentType = "application/octet-stream" });
			Map("GET", "files/update.png", false, r => Picture(Catalog.Png(0, 120, 255)));
			Map("GET", "files/news.png", false, r => Picture(Catalog.Png(255, 120, 0)));
			Map("PUT", "files/temp/{key}", false, r =>
			{
				if (!d.TempFiles.ContainsKey(r["key"]))
					throw new HttpError(404, "Unknown temp link");
				d.TempFiles[r["key"]] = r.Body;
				return new Raw { Bytes = new byte[0], ContentType = "text/plain" };
			});
			Map("GET", "files/{id}", false, r => new Raw
			{
				Bytes = Found(d.Items.FirstOrDefault(i => i.Id == r["id"])?.Archive, "Archive"),
				ContentType = "application/octet-stream",
			});
			Map("GET", "updates/{name}", false, r => r["name"] == "setup.json"
				? new JObject { ["Version"] = d.Update["Version"], ["Path"] = d.Update["Path"] }
				: throw new HttpError(404, "No manifest " + r["name"]));
			Map("GET", "api/v1/update", false, r => d.Update);

			// News: those after the client's last index, of the type and destination asked (a free client
			// also gets the "all clients" and "free clients" ones), for its campaign source when they name one.
			Map("POST", "api/v1/news/get", false, r =>
			{
				var destination = r.Int("Destination") ?? 0;
				var type = r.Int("NewsType") ?? 99;
				return Ok(d.News.Where(n => n.Index > (r.Int("LastIndex") ?? 0)
					&& (type == 99 || n.Type == type)
					&& (n.Destination == destination || n.Destination == 0 || destination != 2 && (n.Destination == 1 || n.Destination == 4))
					&& (n.Utms.Count == 0 || n.Utms.Any(u => (string)u["Source"] == r["UtmSource"]))));
			});

			Map("POST", "api/v1/complaints/{id}", true, r =>
			{
				var item = Found(d.Items.FirstOrDefault(i => i.Id == r["id"]), "Item");
				if (d.Complaints.Any(c => c.ItemId == item.Id && c.UserId == r.User.Id))
					throw new HttpError(409, "Complaint already exists");
				var complaint = new Complaint
				{
					Id = d.NextId++, ItemId = item.Id, UserId = r.User.Id,
					Type = r.Json?.Value<int?>("Type") ?? 0, Description = r.Json?.Value<string>("Description"),
				};
				d.Complaints.Add(complaint);
				return Ok(complaint);
			});
			Map("GET", "api/v1/complaints/{id}", true, r => Ok(Found(d.Complaints.FirstOrDefault(c => c.ItemId == r["id"] && c.UserId == r.User.Id), "Complaint")));

			MapGptFeatures();
			MapUsers();
			MapCollections();

			Map("GET", "api/v1/categories", false, r =>
			{
				var query = r["SearchQuery"];
				return Ok(d.Categories
					.Where(c => r.Int("CategoryId") is not int parent || c.CategoryId == parent)
					.Where(c => query == null || (c.Name + " " + c.EnglishName).IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0)
					.Select(c => new Category
					{
						Id = c.Id, Name = c.Name, EnglishName = c.EnglishName, CategoryId = c.CategoryId, UserIndex = c.UserIndex,
						Score = query == null ? (double?)null : (double)query.Length / Math.Max(c.Name.Length, c.EnglishName?.Length ?? 0),
					})
					.OrderByDescending(c => c.Score));
			});
			Map("POST", "api/v1/categories", true, r =>
			{
				var name = r.Json?.Value<string>("Name");
				var parent = r.Json?.Value<int?>("CategoryId");
				if (string.IsNullOrWhiteSpace(name))
					throw new HttpError(400, "Name is empty");
				if (d.Categories.Any(c => c.CategoryId == parent && string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)))
					throw new HttpError(409, "Category already exists");
				var category = new Category
				{
					Id = d.NextId++, Name = name, EnglishName = name, CategoryId = parent,
					UserIndex = d.Categories.Count(c => c.UserIndex != null) + 1,
				};
				d.Categories.Add(category);
				return Ok(category);
			});
			Map("GET", "api/v1/vendors", false, r => Ok(d.Vendors));

			// Billing: the user stays on his tariff (the free one); nothing is ever paid here.
			Map("GET", "api/v1/subscriptions", true, r => Ok(d.Subscription(r.User)));
			Map("POST", "api/v1/subscriptions/renewal", true, r => (bool)d.Subscription(r.User)["IsRenewalAllowed"]
				? Ok(d.Subscription(r.User))
				: throw new HttpError(400, "Renewal is not allowed"));
			Map("DELETE", "api/v1/subscriptions/renewal", true, r => Ok(d.Subscription(r.User)));
			Map("POST", "api/v1/subscriptions/upgrade", true, r => Ok(new { ReturnUrl = Term(r, r.Int("tariffTermId")) + "upgrade" }));
			Map("POST", "api/v1/subscriptions/subscribe", true, r => Ok(new
			{
				Paid = false,
				IsFirst = r.User.PaidTransactionsCount == 0,
				ReturnUrl = Term(r, r.Int("tariffTermId"), r.Int("tariffId")) + "subscribe",
			}));
			Map("GET", "api/v1/subscriptions/discount", true, r => Ok(new { Discount = (decimal?)null, DiscountDescription = (string)null, DiscountDescriptionEn = (string)null }));
			Map("GET", "api/v1/tariffs", false, r => Ok(d.CalculatedTariffs(r.User ?? new User())));
			Map("GET", "api/v1/purchases", true, r => Ok(new object[0]));
			Map("POST", "api/v1/purchases/purchase", true, r =>
			{
				var ids = r.List("itemIds");
				if (ids.Count == 0 || ids.Any(id => !d.Items.Any(i => i.Id == id && !i.Personal && i.AccessStatus == 3)))
					throw new HttpError(400, "Only paid catalogue items can be bought");
				return Ok(new { Paid = false, ReturnUrl = r.BaseUrl + "pay/items?ids=" + string.Join(",", ids) });
			});
			// For tests only, the program never calls it: puts the signed-in user on another tariff term.
			Map("PUT", "test/tariff-terms/{id}", true, r =>
			{
				r.User.TariffTermId = (int)Found(d.Tariffs.SelectMany(t => t["TariffTerms"]).FirstOrDefault(t => (int)t["Id"] == r.Int("id")), "Tariff term")["Id"];
				return Ok(d.Subscription(r.User));
			});
			Map("GET", "api/v1/usergroups", true, r => Ok(r.Bool("GetAllGroups") ? d.UserGroups : new JObject[0]));

			// Payment pages are not served: nothing is ever paid here.
			string Term(Request r, int? termId, int? tariffId = null)
			{
				var tariff = d.Tariffs.FirstOrDefault(t => (tariffId == null || (int)t["Id"] == tariffId) && t["TariffTerms"].Any(term => (int)term["Id"] == termId));
				return r.BaseUrl + "pay/" + (int)Found(tariff, "Tariff term")["Id"] + "/" + termId + "/";
			}
		}

		private void MapUsers()
		{
			var d = _data;
			Map("POST", "api/v1/users/login", false, r =>
			{
				var email = r.Json?.Value<string>("Email");
				var password = r.Json?.Value<string>("Password");
				var hardwareId = r.Json?.Value<string>("HardwareId");
				var user = email != null
					? d.Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase))
					: d.Users.FirstOrDefault(u => u.Email == null && u.HardwareId == hardwareId);
				if (user == null)
				{
					user = new User { Id = "u" + d.NextId++, Email = email, Name = email?.Split('@')[0] };
					d.Users.Add(user);
				}
				else if (user.Password != null && user.Password != password)
					throw new HttpError(401, "Wrong password");
				user.Password ??= password;
				user.HardwareId ??= hardwareId;
				user.IsRegistered = user.IsEmailConfirmed = email != null;
				user.ReferralCode ??= (100000 + d.Users.IndexOf(user)).ToString();
				if (r.Json?["Utm"] is JObject utm)
					user.Utm = utm;
				user.SessionCount++;
				user.UserSessionCount++;
				var token = Guid.NewGuid().ToString("N");
				user.Tokens.Add(token);
				return Ok(d.UserJson(user, token));
			});
			Map("GET", "api/v1/users/me", true, r => Ok(d.UserJson(r.User, r.Token)));
			Map("GET", "api/v1/users/featureUses", true, r => Ok(new { Uses = r.User.FeatureUses.Values }));
			Map("POST", "api/v1/users/featureUses", true, r =>
			{
				var feature = r.Json?.Value<string>("Feature") ?? throw new HttpError(400, "No feature");
				if (!r.User.FeatureUses.TryGetValue(feature, out var use))
					r.User.FeatureUses[feature] = use = new JObject
					{
						["Feature"] = int.TryParse(feature, out var number) ? number : (JToken)feature, ["FirstAt"] = DateTime.UtcNow, ["Count"] = 0,
					};
				use["Count"] = (int)use["Count"] + 1;
				use["LastAt"] = DateTime.UtcNow;
				return Ok(new { Uses = r.User.FeatureUses.Values });
			});
			Map("GET", "api/v1/users/{id}/public", false, r =>
			{
				var user = Found(d.Users.FirstOrDefault(u => u.Id == r["id"]), "User");
				return Ok(new
				{
					user.Id, user.Name, user.PublicName, user.PublicAddress, user.PublicStatus, IconAvatarUrl = (string)null,
					SmallAvatarUrl = (string)null, LargeAvatarUrl = (string)null, CoverUrl = (string)null, user.CreatedAt,
				});
			});
		}

		/// <summary>
		/// A user has his own collections and those he joined; he may join any shared one.
		/// </summary>
		private void MapCollections()
		{
			var d = _data;
			IEnumerable<Collection> Mine(Request r) => d.Collections.Where(c => c.Owner == r.User.Id || c.Members.Contains(r.User.Id));
			Collection Get(Request r) => Found(d.Collections.FirstOrDefault(c => c.Id.ToString() == r["id"] && d.Sees(c, r.User)), "Collection");
			Collection Own(Request r) => Get(r) is var c && c.Owner == r.User.Id ? c : throw new HttpError(403, "Not the owner");
			Collection Editable(Request r, bool adding)
			{
				var collection = Mine(r).FirstOrDefault(c => c.Id.ToString() == r["id"]) ?? throw new HttpError(403, "Not your collection");
				return (adding ? collection.IsAddItemLocked : collection.IsDeleteItemLocked) ? throw new HttpError(403, "The collection is locked") : collection;
			}
			string Name(Request r) => r.Json?.Value<string>("Name") is string name && name.Trim().Length > 0 ? name.Trim() : throw new HttpError(400, "Name is empty");
			object Changed(Collection c)
			{
				c.UpdatedAt = DateTime.UtcNow;
				return Ok(d.CollectionJson(c));
			}
			Collection New(Request r, string name)
			{
				var collection = new Collection { Id = d.NextId++, Name = name, Owner = r.User.Id, OwnerName = r.User.Name };
				d.Collections.Add(collection);
				return collection;
			}
			object AddItem(Request r, bool personal)
			{
				var collection = Editable(r, true);
				var item = Found(d.Items.FirstOrDefault(i => i.Id == r["itemId"] && i.Personal == personal
					&& (!personal && i.ActiveStatus <= 1 || i.Owner == r.User.Id || i.CanBeShared)), "Item");
				var list = personal ? collection.PersonalItems : collection.Items;
				var entry = list.FirstOrDefault(i => i.Id == item.Id);
				if (entry == null)
					list.Add(entry = new CollectionItem { Id = item.Id });
				Changed(collection);
				return Ok(new CollectionItem { Id = entry.Id, CreatedAt = entry.CreatedAt, Collection = d.CollectionJson(collection) });
			}
			object RemoveItem(Request r, bool personal)
			{
				var collection = Editable(r, false);
				if ((personal ? collection.PersonalItems : collection.Items).RemoveAll(i => i.Id == r["itemId"]) == 0)
					throw new HttpError(404, "Item not in the collection");
				return Changed(collection);
			}

			Map("GET", "api/v1/collections", true, r => Ok(Mine(r).Select(d.CollectionJson)));
			Map("GET", "api/v1/collections/info", true, r => Ok(Mine(r).Select(c => new { c.Id, c.UpdatedAt })));
			Map("POST", "api/v1/collections", true, r => Ok(d.CollectionJson(New(r, Name(r)))));
			Map("GET", "api/v1/collections/{id}", true, r => Ok(d.CollectionJson(Get(r))));
			Map("GET", "api/v1/collections/{id}/info", true, r => Get(r) is var c ? Ok(new { c.Id, c.UpdatedAt }) : null);
			Map("PUT", "api/v1/collections/{id}", true, r =>
			{
				var collection = Own(r);
				collection.Name = Name(r);
				return Changed(collection);
			});
			Map("DELETE", "api/v1/collections/{id}", true, r =>
			{
				d.Collections.Remove(Own(r));
				return Ok();
			});
			Map("POST", "api/v1/collections/{id}/share", true, r =>
			{
				var collection = Own(r);
				collection.CanBeShared = !collection.IsShareLocked ? true : throw new HttpError(403, "The collection cannot be shared");
				return Changed(collection);
			});
			Map("DELETE", "api/v1/collections/{id}/share", true, r =>
			{
				var collection = Own(r);
				collection.CanBeShared = false;
				return Changed(collection);
			});
			Map("POST", "api/v1/collections/{id}/access", true, r =>
			{
				var collection = Found(d.Collections.FirstOrDefault(c => c.Id.ToString() == r["id"] && c.CanBeShared && c.Owner != r.User.Id), "Shared collection");
				if (!collection.Members.Contains(r.User.Id))
					collection.Members.Add(r.User.Id);
				return Ok(d.CollectionJson(collection));
			});
			Map("DELETE", "api/v1/collections/{id}/access", true, r =>
			{
				Found(d.Collections.FirstOrDefault(c => c.Id.ToString() == r["id"] && c.Members.Contains(r.User.Id)), "Access").Members.Remove(r.User.Id);
				return Ok();
			});
			Map("POST", "api/v1/collections/{id}/copy", true, r =>
			{
				var source = Get(r);
				var copy = New(r, source.Name);
				copy.Items.AddRange(source.Items.Select(i => new CollectionItem { Id = i.Id }));
				copy.PersonalItems.AddRange(source.PersonalItems.Select(i => new CollectionItem { Id = i.Id }));
				return Ok(d.CollectionJson(copy));
			});
			Map("POST", "api/v1/collections/{id}/items/{itemId}", true, r => AddItem(r, false));
			Map("POST", "api/v1/collections/{id}/personalItems/{itemId}", true, r => AddItem(r, true));
			Map("DELETE", "api/v1/collections/{id}/items/{itemId}", true, r => RemoveItem(r, false));
			Map("DELETE", "api/v1/collections/{id}/personalItems/{itemId}", true, r => RemoveItem(r, true));
			Map("DELETE", "api/v1/collections/{id}/items", true, r =>
			{
				var collection = Editable(r, false);
				collection.Items.Clear();
				collection.PersonalItems.Clear();
				return Changed(collection);
			});
		}

		private static readonly Dictionary<string, string> Forms = new Dictionary<string, string>
		{
			["Circle"] = "круг|round|circle", ["Oval"] = "овал|oval", ["Square"] = "квадрат|square", ["Rectangle"] = "прямоуг|rectang",
			["Triangle"] = "треуг|triang", ["Star"] = "звезд|star",
		};

		private static readonly Dictionary<string, string> Materials = new Dictionary<string, string>
		{
			["Wood"] = "дерев|wood|oak|дуб|бук", ["Metal"] = "металл|metal", ["Glass"] = "стекл|glass", ["Textile"] = "ткан|textile|fabric",
			["Leather"] = "кож|leather", ["Stone"] = "камен|камн|stone", ["Plastic"] = "пластик|plastic",
		};

		/// <summary>
		/// The AI helpers, worked out from the words of the name, path and description sent: tags, form and
		/// materials by keyword, the vendor and the category whose names or tags appear in them.
		/// </summary>
		private void MapGptFeatures()
		{
			var d = _data;
			string Text(Request r) => string.Join(" ", new[] { "Name", "Path", "Description" }.Select(n => r.Json?.Value<string>(n))).ToLowerInvariant();
			object Answer(object model) => Ok(new { Text = JsonConvert.SerializeObject(model) });

			Map("POST", "api/v1/GptFeatures/ImprovePrompt", true, r =>
			{
				var text = string.Join(" ", (r.Json?.Value<string>("Text") ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).TrimEnd('.');
				if (text.Length == 0)
					throw new HttpError(400, "Text is empty");
				return Ok(new { Text = char.ToUpper(text[0]) + text.Substring(1) + "." });
			});
			Map("POST", "api/v1/GptFeatures/AnalyzeImage", true, r =>
			{
				var text = Text(r);
				var mode = r.Json?.Value<int?>("Mode") ?? 0;
				var words = Regex.Matches(text, @"[^\W\d_]{3,}").Cast<Match>().Select(m => m.Value).Distinct().ToArray();
				return Answer(new
				{
					Tags = (mode & 72) != 0 ? string.Join(", ", words) : null,
					TagsEng = (mode & 72) != 0 ? string.Join(", ", words.Where(w => w.All(c => c < 128))) : null,
					Form = (mode & 32) != 0 ? Forms.FirstOrDefault(f => Regex.IsMatch(text, f.Value)).Key : null,
					Materials = (mode & 16) != 0 ? string.Join(", ", Materials.Where(m => Regex.IsMatch(text, m.Value)).Select(m => m.Key)) : null,
				});
			});
			Map("POST", "api/v1/GptFeatures/AnalyzeVendor", true, r =>
			{
				var text = Text(r);
				var vendor = d.Vendors.FirstOrDefault(v => new[] { v.Name, v.EnglishName, new Uri(v.Url).Host }.Any(n => text.Contains(n.ToLowerInvariant())));
				return Answer(new { VendorId = vendor?.Id });
			});
			Map("POST", "api/v1/GptFeatures/AnalyzeCategory", true, r =>
			{
				var text = Text(r);
				var best = d.Categories
					.Select(c => (Category: c, Hits: c.Tags.Concat(new[] { c.Name, c.EnglishName }).Count(n => text.Contains(n.ToLowerInvariant()))))
					.Where(c => c.Hits > 0)
					.OrderByDescending(c => c.Hits).ThenByDescending(c => c.Category.CategoryId != null)
					.FirstOrDefault();
				return Answer(new { CategoryId = best.Category?.Id });
			});
		}

		private Item CatalogueItem(Request r) => Found(_data.Items.FirstOrDefault(i => !i.Personal && i.Id == r["id"]
			&& (i.ActiveStatus <= 1 || r.User != null && i.Owner == r.User.Id)), "Item");

		private Item PersonalItem(Request r) => Found(_data.Items.FirstOrDefault(i => i.Personal && i.Id == r["id"]
			&& (i.Owner == r.User?.Id || i.CanBeShared)), "Personal item");

		private Item OwnItem(Request r, bool personal)
		{
			var item = Found(_data.Items.FirstOrDefault(i => i.Personal == personal && i.Id == r["id"]), "Item");
			return item.Owner == r.User.Id ? item : throw new HttpError(403, "Not the owner");
		}

		private object Exists(IEnumerable<Item> items, Request r)
		{
			var name = r["modelName"];
			var found = items.FirstOrDefault(i => i.CategoryId == r.Int("categoryId")
				&& (string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(i.EnglishName, name, StringComparison.OrdinalIgnoreCase)));
			return Ok(new { found?.Id, IsItemExist = found != null });
		}

		private object NewTempLink(Request r)
		{
			var key = Guid.NewGuid().ToString("N");
			_data.TempFiles[key] = null;
			return Ok(r.BaseUrl + "files/temp/" + key);
		}

		private object DeleteTempLink(Request r)
		{
			var key = r["key"] ?? "";
			if (!_data.TempFiles.Remove(key.Split('/').Last()))
				throw new HttpError(404, "Unknown temp link");
			return Ok(key);
		}

		private object Drop(Request r, Func<Item, bool> allowed)
		{
			var item = Found(_data.Items.FirstOrDefault(i => i.Id == r["id"]), "Item");
			if (!allowed(item))
				throw new HttpError(403, "The item is not available to this user");
			if (_data.Subscription(r.User).Value<int?>("DailyDrops") is int daily && r.User.Used >= daily)
				throw new HttpError(403, "Drop limit reached");
			r.User.Used++;
			r.User.DropCount++;
			return Ok(_data.Subscription(r.User));
		}

		private Item Create(Request r, bool personal) => new Item
		{
			Id = Guid.NewGuid().ToString(), Personal = personal, Owner = r.User.Id, CreatedBy = r.User.Name ?? r.User.Email ?? r.User.Id,
			ActiveStatus = personal ? 0 : 2, AccessStatus = personal ? 2 : 0,
		};

		/// <summary>
		/// A new item from the upload form; its archive is the file put to the temp link named in FileLink.
		/// A personal one counts against the personal items of the user's tariff.
		/// </summary>
		private object Upload(Request r, bool personal)
		{
			if (personal && _data.Items.Count(i => i.Personal && i.Owner == r.User.Id) >= (int)_data.Tariff(r.User)["AvailablePersonalItems"])
				throw new HttpError(403, "Personal items limit reached");
			var item = Create(r, personal);
			Attach(item, r);
			_data.Items.Add(item);
			return Ok(_data.Out(item, r.User));
		}

		private object Update(Item item, Request r)
		{
			Attach(item, r);
			item.Version++;
			item.UpdatedAt = DateTime.UtcNow;
			return Ok(_data.Out(item, r.User));
		}

		private void Attach(Item item, Request r)
		{
			_data.Apply(item, r);
			if (r["FileLink"] is string link)
				item.SetArchive(_data.TempFiles.TryGetValue(link.Split('/').Last(), out var bytes) && bytes != null
					? bytes
					: throw new HttpError(400, "Nothing was put to " + link));
			var image = r.FilesOf("imageFile").FirstOrDefault();
			if (image.Bytes != null)
				item.Picture = image.Bytes;
			foreach (var file in r.FilesOf("additionalImageFiles"))
				_data.AddPicture(item, file.Bytes, Path.GetExtension(file.FileName));
		}

		private object Images(Item item, Request r)
		{
			if (!r.Bool("isNotRemoveOld"))
				item.Images.Clear();
			foreach (var file in r.FilesOf("additionalImageFiles"))
				_data.AddPicture(item, file.Bytes, Path.GetExtension(file.FileName));
			item.UpdatedAt = DateTime.UtcNow;
			return Ok(_data.Out(item, r.User));
		}

		private object Delete(Item item)
		{
			_data.Items.Remove(item);
			_data.DeletedAt = DateTime.UtcNow;
			foreach (var collection in _data.Collections)
			{
				collection.Items.RemoveAll(i => i.Id == item.Id);
				collection.PersonalItems.RemoveAll(i => i.Id == item.Id);
			}
			return Ok();
		}

		private object Share(Item item, bool share, Request r)
		{
			item.CanBeShared = share;
			return Ok(_data.Out(item, r.User));
		}

		private object Link(Item item, Request r)
		{
			if (!item.Personal && item.AccessStatus != 0 && (r.User == null || item.Owner != r.User.Id
				&& !(item.AccessStatus < 3 && (int)_data.Tariff(r.User)["Order"] >= item.AccessStatus)))
				throw new HttpError(403, "The item needs a subscription or a purchase");
			if (item.Archive == null)
				throw new HttpError(404, "The item has no archive");
			return Ok(new { Hash = item.Personal || r.Bool("fillHash") ? item.Hash : null, Link = r.BaseUrl + "files/" + item.Id, item.ItemType });
		}

		private static object Voting(Item item, User user) => Ok(new
		{
			ItemId = item.Id,
			Likes = item.Votes.Count(v => v.Value > 0),
			Dislikes = item.Votes.Count(v => v.Value < 0),
			Direction = user != null && item.Votes.TryGetValue(user.Id, out var direction) ? direction : 0,
		});

		private byte[] ImageOf(Request r, Func<Item, bool> visible) =>
			Found(_data.Items.Where(visible).SelectMany(i => i.Images).FirstOrDefault(i => i.Id.ToString() == r["id"]), "Image").Bytes;

		private static Raw Picture(byte[] bytes) => new Raw
		{
			Bytes = Found(bytes, "Image"),
			ContentType = bytes.Length > 1 && bytes[0] == 0xFF && bytes[1] == 0xD8 ? "image/jpeg" : "image/png",
		};

		private static object Names(string[] names) => (names ?? new string[0]).Select(name => new { Name = name });

		private static JObject Ok(object result = null) => new JObject
		{
			["Status"] = "Ok",
			["Error"] = null,
			["Result"] = result == null ? null : JToken.FromObject(result),
		};

		private static JObject Fail(string error) => new JObject { ["Status"] = "Error", ["Error"] = error, ["Result"] = null };

		private static T Found<T>(T value, string what) where T : class => value ?? throw new HttpError(404, what + " not found");
	}
}

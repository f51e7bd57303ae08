// stand-in of the game's server (*.php), the push-token server (PutToken.php) and the Graph service (graph/), on 127.0.0.1 only
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class Servers
{
	//usage: Servers [--port N] [--data DIR]
	public static void Main(string[] args)
	{
		int nPort = 8600;
		string sData = "server-data";
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--port")
				nPort = int.Parse(args[++i]);
			else if (args[i] == "--data")
				sData = args[++i];
		}
		WebApplication theApp = Start(nPort, sData);
		theApp.WaitForShutdown();
	}

	static readonly object theLock = new object();
	static readonly JsonSerializerOptions theJsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	static long nClockAhead;	//seconds a test has moved the clock on (POST clock)

	static long Now()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + nClockAhead;
	}

	static string Json(object inObject)
	{
		return JsonSerializer.Serialize(inObject, theJsonOptions);
	}

	static async Task<IFormCollection> Form(HttpRequest inRequest)
	{
		return inRequest.HasFormContentType ? await inRequest.ReadFormAsync() : FormCollection.Empty;
	}

	//starts the servers on 127.0.0.1:nPort keeping their files in sDataDir; the caller stops it with StopAsync
	public static WebApplication Start(int nPort, string sDataDir)
	{
		sDataDir = Path.GetFullPath(sDataDir);
		nClockAhead = 0;
		string sGames = Path.Combine(sDataDir, "games");
		Directory.CreateDirectory(sGames);
		string sTokens = Path.Combine(sDataDir, "tokens.txt");
		string sPosts = Path.Combine(sDataDir, "posts.txt");
		string sStore = Path.Combine(AppContext.BaseDirectory, "store.json");

		//no config file watchers: tests start many servers in one process
		WebApplicationBuilder theBuilder = WebApplication.CreateSlimBuilder(new[] { "--hostBuilder:reloadConfigOnChange=false" });
		theBuilder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
		theBuilder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, nPort));
		WebApplication theApp = theBuilder.Build();

		//game server: each game is games/<gid>.info (uuid, city name, unix time of its last save), games/<gid>.save (the save text)
		//and games/<gid>.aether (aether credited by a test and not yet loaded)
		theApp.MapGet("/GetTime.php", () => Now().ToString());

		//a test moves the clock on by "seconds", as when the player comes back later (answers the new time)
		theApp.MapPost("/clock", async (HttpRequest inRequest) =>
		{
			IFormCollection theForm = await Form(inRequest);
			lock (theLock)
			{
				nClockAhead += long.Parse(theForm["seconds"]);
				return Now().ToString();
			}
		});

		theApp.MapPost("/GetGames.php", async (HttpRequest inRequest) =>
		{
			IFormCollection theForm = await Form(inRequest);
			string sUUID = theForm["uuid"];
			var mGames = new List<Dictionary<string, string>>();
			lock (theLock)
			{
				//latest save first: the caller picks the first as the latest city
				foreach (string sFile in Directory.GetFiles(sGames, "*.info"))
				{
					string[] sInfo = File.ReadAllLines(sFile);
					if (sInfo[0] != sUUID)
						continue;
					mGames.Add(new Dictionary<string, string> {
						{ "GameID", Path.GetFileNameWithoutExtension(sFile) },
						{ "CityName", sInfo[1] },
						{ "TimeSince", (Now() - long.Parse(sInfo[2])).ToString() } });
				}
			}
			mGames.Sort((a, b) => long.Parse(a["TimeSince"]).CompareTo(long.Parse(b["TimeSince"])));
			return Results.Text(Json(mGames), "application/json");
		});

		theApp.MapPost("/PutSave.php", async (HttpRequest inRequest) =>
		{
			IFormCollection theForm = await Form(inRequest);
			string sSave = theForm["save"];
			IFormFile theFile = theForm.Files["save"];
			if (theFile != null)
			{
				using (StreamReader theReader = new StreamReader(theFile.OpenReadStream()))
					sSave = await theReader.ReadToEndAsync();
			}
			long nTime = Now();
			int nGameID = int.Parse(theForm["gid"]);
			lock (theLock)
			{
				//gid 0 makes a new game
				if (nGameID == 0)
				{
					nGameID = 1;
					foreach (string sFile in Directory.GetFiles(sGames, "*.info"))
						nGameID = Math.Max(nGameID, int.Parse(Path.GetFileNameWithoutExtension(sFile)) + 1);
				}
				File.WriteAllText(Path.Combine(sGames, nGameID + ".save"), sSave ?? "");
				File.WriteAllLines(Path.Combine(sGames, nGameID + ".info"), new[] { theForm["uuid"].ToString(), theForm["name"].ToString(), nTime.ToString() });
			}
			return Results.Text(Json(new Dictionary<string, string> { { "ErrNum", "0" }, { "GameID", nGameID.ToString() }, { "Time", nTime.ToString() } }), "application/json");
		});

		theApp.MapPost("/GetSave.php", async (HttpRequest inRequest) =>
		{
			IFormCollection theForm = await Form(inRequest);
			string sFile = Path.Combine(sGames, int.Parse(theForm["gid"]) + ".save");
			lock (theLock)
				return File.Exists(sFile) ? File.ReadAllText(sFile) : "";
		});

		//answers the aether credited since the last call and clears it
		theApp.MapPost("/LoadAether.php", async (HttpRequest inRequest) =>
		{
			IFormCollection theForm = await Form(inRequest);
			string sFile = Path.Combine(sGames, int.Parse(theForm["gameid"]) + ".aether");
			lock (theLock)
			{
				string sAether = File.Exists(sFile) ? File.ReadAllText(sFile) : "0";
				File.Delete(sFile);
				return sAether;
			}
		});

		//a test's own call: POST gameid, amount; answers the aether now waiting for that game
		theApp.MapPost("/credit", async (HttpRequest inRequest) =>
		{
			IFormCollection theForm = await Form(inRequest);
			string sFile = Path.Combine(sGames, int.Parse(theForm["gameid"]) + ".aether");
			lock (theLock)
			{
				int nAether = (File.Exists(sFile) ? int.Parse(File.ReadAllText(sFile)) : 0) + int.Parse(theForm["amount"]);
				File.WriteAllText(sFile, nAether.ToString());
				return nAether.ToString();
			}
		});

		theApp.MapGet("/GetStore.php", () => Results.Text(File.ReadAllText(sStore), "application/json"));

		//push-token server: one line per token in tokens.txt (token, device id, platform)
		theApp.MapGet("/PutToken.php", (string DeviceToken, string DeviceID, string Platform) =>
		{
			lock (theLock)
				File.AppendAllText(sTokens, DeviceToken + "\t" + DeviceID + "\t" + Platform + "\n");
			return "OK";
		});

		//graph service: the same user for any access token; each post is one json line in posts.txt
		theApp.MapGet("/graph/me", () => Results.Text(
			"{\"id\":\"100001\",\"name\":\"Test Player\",\"first_name\":\"Test\",\"last_name\":\"Player\"," +
			"\"link\":\"http://127.0.0.1/testplayer\",\"username\":\"testplayer\",\"gender\":\"male\",\"timezone\":0.0," +
			"\"locale\":\"en_US\",\"verified\":true,\"updated_time\":\"2012-01-01T00:00:00+0000\"}", "application/json"));

		theApp.MapPost("/graph/me/feed", (HttpRequest inRequest) =>
		{
			var mPost = inRequest.Query.Where(q => q.Key != "access_token").ToDictionary(q => q.Key, q => q.Value.ToString());
			lock (theLock)
			{
				string sID = "100001_" + ((File.Exists(sPosts) ? File.ReadAllLines(sPosts).Length : 0) + 1);
				mPost["id"] = sID;
				File.AppendAllText(sPosts, Json(mPost) + "\n");
				return Results.Text(Json(new Dictionary<string, string> { { "id", sID } }), "application/json");
			}
		});

		theApp.Start();
		return theApp;
	}
}

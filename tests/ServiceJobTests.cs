using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

// the services (Facebook, OpenFeint, analytics, the web page, push tokens) run from the player, on the
// Java bridge of the engine stand-in and the server stand-in
public class ServiceJobTests : GameSession
{
	const string FB = "com.Aldaza.Zorro.ProjectZorroActivity.";
	const string OF = "com.Aldaza.OpenFeint.OpenFeintActivity.";

	//the main menu; the player's Java side signs in to Facebook on its Login(), to OpenFeint on its dashboard
	public ServiceJobTests()
	{
		Game.theGLAchievements = new GL_Achievements();
		Boot();
	}

	static bool Logged(string inLine)
	{
		return UnityHost.Logged.Contains(inLine);
	}

	[Fact]
	public void P1_FacebookLoginThenABuildIsPostedAndTheGraphClientReadsAndPosts()
	{
		Tap("FormMain/Facebook");
		Assert.True(Logged("java: " + FB + "Login()"));

		//posting option: Ask, then Off, then On
		Tap("FormMain/Options");
		Tap("FormOptions/FBPost");
		Tap("FormOptions/FBPost");
		Assert.Equal("On", Commands.Find("FormOptions/FBPost/FBPushOpt", out _).GetComponent<TextMesh>().text);
		Tap("FormBack/Back");

		//an Institute bought in the market is posted at once
		NewCity();
		Economy.nAether = 100;
		Economy.nPopulation = 200;
		Tap("FormHud/bnBuild");
		UnityHost.Run(1f);
		Tap("FormMarket/Slot4");
		Assert.True(Logged("java: " + FB + "Post(Built Institute I)"));
		Assert.False(Gui.GetVisible(Gui.Forms[32]));

		//the Graph client: the user, then a post to the feed
		Assert.Equal("Test Player", Facebook.User.name);
		Assert.Equal(100001u, Facebook.User.id);
		Hashtable thePost = new Hashtable();
		thePost["message"] = "Built Institute I";
		Assert.Equal("100001_1", Facebook.Post(thePost)["id"]);
		Assert.Contains("\"message\":\"Built Institute I\"", File.ReadAllText(Path.Combine(sDir, "posts.txt")));
		Assert.Empty(UnityHost.Exceptions);
	}

	//the option (0 On, 1 Ask, 2 Off) and the sign-in decide; Ask posts only on Yes
	[Fact]
	public void P1_PostingFollowsTheOptionAndTheSignIn()
	{
		string sPost = "java: " + FB + "Post(Won)";
		PlayerPrefs.SetInt("FBPost", 0);
		OptionsManager.PostGaslightFBPost("Won");
		Assert.False(Logged(sPost));

		Tap("FormMain/Facebook");
		PlayerPrefs.SetInt("FBPost", 2);
		OptionsManager.PostGaslightFBPost("Won");
		Assert.False(Logged(sPost));
		Assert.False(Gui.GetVisible(Gui.Forms[32]));

		PlayerPrefs.SetInt("FBPost", 1);
		OptionsManager.PostGaslightFBPost("Won");
		Assert.Equal("Post results to Facebook", Commands.Find("FormPrompt/lbText", out _).GetComponent<TextMesh>().text);
		Tap("FormPrompt/Bttn2");
		Assert.False(Logged(sPost));
		OptionsManager.PostGaslightFBPost("Won");
		Tap("FormPrompt/Bttn1");
		Assert.True(Logged(sPost));
	}

	//the dashboard; the Facebook login's achievement is sent to OpenFeint once, only when signed in there
	[Fact]
	public void P2_OpenFeintDashboardAndTheFacebookLoginAchievement()
	{
		string sUnlock = "java: " + OF + "UnlockAchievement(1322922)";
		Tap("FormMain/Facebook");
		Assert.False(Logged(sUnlock));
		Assert.False(Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.ReadAllAboutIt).GrabStatus);

		Tap("FormMain/OpenFeint");
		Assert.True(Logged("java: " + OF + "OpenDashboard()"));
		Tap("FormMain/Facebook");
		Tap("FormMain/Facebook");
		Assert.Single(UnityHost.Logged, sUnlock);
		Assert.True(Game.theGLAchievements.GetSingleTimeAchievement(GL_Achievements.eAchSingleTime.ReadAllAboutIt).GrabStatus);
	}

	//the tutorial's first quest done: its rewards form sends the analytics event
	[Fact]
	public void P3_QuestCompletedIsSentToAnalytics()
	{
		NewCity();
		Tap("FormHud/bnBuild");
		UnityHost.Run(1f);
		Tap("FormMarket/Slot1");
		UnityHost.Run(1f);
		Tap("FormQuest/BnClose");
		UnityHost.Run(1f);
		Tap("240,160");
		Assert.False(Logged("java: com.flurry.android.FlurryAgent.logEvent(QuestCompleted)"));
		UnityHost.Run(40f);
		Assert.True(Logged("java: com.flurry.android.FlurryAgent.logEvent(QuestCompleted)"));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void P4_WebButtonOpensTheStudioPage()
	{
		Tap("FormMain/Web");
		Assert.True(Logged("java: com.Aldaza.General.GeneralActivity.WebLink(com.unity3d.player.UnityPlayer.currentActivity, http://www.studio.example)"));
	}

	//the Java side's token waits while offline, then goes to the push-token server once
	[Fact]
	public void P5_PushTokenFromTheJavaSideReachesTheServer()
	{
		string sTokens = Path.Combine(sDir, "tokens.txt");
		Commands.Do("offline");
		Assert.StartsWith("java sent", Commands.Do("java DeviceTokenHolder ListenForToken tok-42"));
		UnityHost.Run(0.5f);
		Assert.False(File.Exists(sTokens));

		Commands.Do("online");
		UnityHost.Run(0.5f);
		Assert.Equal("tok-42\t" + SaveManager.GetUUID() + "\tANDROID\n", File.ReadAllText(sTokens));
		Assert.Null(GameObject.Find("DeviceTokenHolder"));
	}
}

using UnityEngine;
using Xunit;

// the engine is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// the player's scenes, built through its registry and driven by its commands, against the server stand-in
public class SceneTests : GameSession
{
	[Fact]
	public void StartupReachesMainMenuAndNewGameReachesLoader()
	{
		//the DelayedLevelLoader opens the main menu after its delay
		Application.LoadLevel("Startup");
		UnityHost.Run(3f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Contains("Found 0 GameSave(s)", UnityHost.Logged);
		string sShow = Commands.Do("show");
		Assert.Contains("button New (Normal)", sShow);
		Assert.Contains("button Continue (Disabled)", sShow);

		//new game: a faction, then the Loader with its load icon (it moves on after TimeDelay)
		Assert.StartsWith("tapped", Commands.Do("tap FormMain/New"));
		Assert.StartsWith("tapped", Commands.Do("tap FormFaction/Coalition"));
		Assert.True(Game.bIsMemberOfCoalition);
		Assert.Contains("now in Loader", Commands.Do("tap FormFaction/Start"));
		UnityHost.Run(0.5f);
		Assert.Equal("Loader", Application.loadedLevelName);
		Assert.Equal("GameScene", FormLoader.sNextSceneName);
		Assert.Contains(UnityHost.Logged, s => s.Contains("GeneralActivity.LoadingScreenIcon"));
		Assert.Empty(UnityHost.Exceptions);
	}
}

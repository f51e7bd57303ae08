using System;
using System.IO;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// the city ("GameScene") and the battle ("Battle") as the player builds them, against the server stand-in
public class SceneCityTests : GameSession
{
	public SceneCityTests()
	{
		NewGame();
	}

	[Fact]
	public void CityStartsWithItsHudAndTutorial()
	{
		Application.LoadLevel("GameScene");
		UnityHost.Run(3f);

		Assert.Empty(UnityHost.Exceptions);
		Assert.Equal(Economy.nEnergy.ToString(), Text("FormHud/TextEnergy"));
		Assert.Equal(Economy.nGold.ToString(), Text("FormHud/TextGold"));
		Assert.Equal(Economy.nAether.ToString(), Text("FormHud/TextAether"));
		Assert.Equal(Economy.nPopulation.ToString(), Text("FormHud/TextPopulation"));
		Assert.Equal(Game.mLevelingData.nLevel.ToString(), Text("FormHud/TextXP"));
		Assert.True(Game.mLevelingData.nLevel >= 1);
		Assert.StartsWith("tapped", Commands.Do("tap FormHud/XP"));
		Assert.Equal(Game.mLevelingData.nFloor + " / " + Game.mLevelingData.nCeiling, Text("FormHud/XPDropdown/XPDropdownText"));
		//the grid is set up with its four open blocks, and the faction's first tutorial task shows
		Assert.NotNull(GridMaster.theGrid);
		Assert.True(GridMaster.bUnLocked[3, 3]);
		Assert.True(Gui.GetVisible(Gui.Forms[(int)Gui.eForms.NPC]));
		Assert.Contains("Welcome, Governor!", Text("FormNPC/Label"));
	}
}

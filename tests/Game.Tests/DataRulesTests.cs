using UnityEngine;
using Xunit;

// The rules the economy jobs rest on: the config and its defaults, the purse's clamps, artifact
// pieces and upgrade costs.
public class DataRulesTests
{
	static void Boot()
	{
		Scene.Reset();
		Program.Boot(Application.persistentDataPath);
	}

	[Theory]
	[InlineData("LevelCap", 15f)]
	[InlineData("No_Such_Setting", -1f)]
	public void ConfigSettingsAreReadAndAMissingOneIsMinusOne(string name, float value)
	{
		Boot();
		Assert.Equal(value, BeastQuestDataLoader.Instance.GetConfigValue(name));
	}

	[Fact]
	public void NewPlayerStartsFromTheConfigAndTextsFallBackToTheirKey()
	{
		Boot();
		Assert.Equal(new int[] { 1, 0, 100, 30, 0, 0 }, new int[] { GameData.PlayerLevel, GameData.PlayerExp, GameData.PlayerExpNext, GameData.CurrentShieldEnergy, GameData.Gold, GameData.Gems });
		Assert.Equal("Play", LocalizationsManager.GetLocaleString("play"));
		Assert.Equal("no_such_text", LocalizationsManager.GetLocaleString("no_such_text"));
	}

	[Theory]
	[InlineData(99990, 20, 99999)]
	[InlineData(10, -25, 0)]
	[InlineData(40, 2, 42)]
	public void GoldAndGemsStayWithinTheirBounds(int start, int change, int result)
	{
		Boot();
		GameData.AddGold(start, false, false);
		GameData.AddGems(start, false);
		if (change >= 0)
		{
			GameData.AddGold(change, false, false);
			GameData.AddGems(change, false);
		}
		else
		{
			GameData.RemoveGold(-change);
			GameData.RemoveGems(-change);
		}
		Assert.Equal(result, GameData.Gold);
		Assert.Equal(result, GameData.Gems);
	}

	// a new artifact needs 4 pieces for its first level, also after its record is loaded
	[Fact]
	public void NewArtifactLevelsUpAfterFourPieces()
	{
		Boot();
		Artifact rune = ArtifactsManager.Instance.GetArtifact(Artifact.ArtifactTypes.RuneOfFire);
		Assert.Equal(4, rune.Data.ArtifactExpNext);
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(0, rune.ArtifactLevel);
			ArtifactsManager.Instance.CollectPiece(Artifact.ArtifactTypes.RuneOfFire);
		}
		Assert.Equal(1, rune.ArtifactLevel);
		Assert.Equal(6, rune.Data.ArtifactExpNext);
	}

	// cost per piece 2 (common, 2 off per owned piece) or 3 (rare, 3 off), 4 pieces to the first level
	[Theory]
	[InlineData(Artifact.ArtifactTypes.AmuletOfWisdom, 0, 8)]
	[InlineData(Artifact.ArtifactTypes.AmuletOfWisdom, 3, 2)]
	[InlineData(Artifact.ArtifactTypes.RuneOfFire, 1, 9)]
	public void UpgradeCostIsTheMissingPiecesPrice(Artifact.ArtifactTypes type, int pieces, int cost)
	{
		Boot();
		for (int i = 0; i < pieces; i++)
		{
			ArtifactsManager.Instance.CollectPiece(type);
		}
		Assert.Equal(cost, ArtifactsManager.Instance.GetArtifact(type).ArtifactUpgradeCost);
	}
}

using UnityEngine;
using Xunit;

public class DataTests
{
	[Fact]
	public void ConfigIsParsedWhenTheLoaderStarts()
	{
		Scene.Reset();
		BeastQuestDataLoader.DataLoaded = false;
		GameObject go = new GameObject("DataLoader");
		BeastQuestDataLoader loader = go.AddComponent<BeastQuestDataLoader>();
		loader.configuration = Scene.Data("config.xml");
		loader.configurationWeb = loader.configuration;
		Scene.Run(0.1f);

		Assert.True(BeastQuestDataLoader.DataLoaded);
		Assert.Equal(19, loader.ArtifactsDictionary.Count);
		Assert.Equal(5, loader.SecretCodes.Count);
		Assert.True(loader.SettingsDictionary["LevelCap"] > 0f);
		Assert.Equal(BeastQuestDataLoader.CurrencyType.CASH, loader.InappDataDictionary["purchase_gems_0"].currencyType);
	}
}

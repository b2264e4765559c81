/*
 * Gives the text for a translation key. The texts come from the translation files that
 * BeastQuestDataLoader hands out: the generic file plus the file of the world being played
 * (translations_<world>.xml, the world being the level name before any "_", e.g. "Nanook_WEB" ->
 * nanook). The set is read on first use and again when the world changes. Each file looks like
 *   <translations>
 *     <text id="loading" value="Loading"/>
 *   </translations>
 * and a world file's entry overrides a generic one with the same id. A key without a text is
 * returned as it is.
 */
using UnityEngine;
using System.Collections.Generic;
using SBS.XML;

public class LocalizationsManager
{
	static Dictionary<string, string> texts;
	static string loadedWorld;

	public static string GetLocaleString(string strKey)
	{
		string strWorld = Application.loadedLevelName.Split('_')[0].ToLowerInvariant();
		if (texts == null || strWorld != loadedWorld)
		{
			Load(strWorld);
		}
		string strText;
		if (texts.TryGetValue(strKey, out strText))
		{
			return strText;
		}
		return strKey;
	}

	static void Load(string strWorld)
	{
		texts = new Dictionary<string, string>();
		BeastQuestDataLoader kLoader = BeastQuestDataLoader.Instance;
		if (kLoader == null)
		{
			// the loader is not up yet: try again on the next call
			return;
		}
		loadedWorld = strWorld;
		AddTexts(kLoader.ExtractXMLFromZip(BeastQuestDataLoader.localizationsGenericFile));
		string strWorldFile = "translations_" + strWorld + ".xml";
		if (strWorldFile == BeastQuestDataLoader.localizationsNanookFile
			|| strWorldFile == BeastQuestDataLoader.localizationsSepronFile
			|| strWorldFile == BeastQuestDataLoader.localizationsEposFile)
		{
			AddTexts(kLoader.ExtractXMLFromZip(strWorldFile));
		}
	}

	static void AddTexts(string strXml)
	{
		if (string.IsNullOrEmpty(strXml))
		{
			return;
		}
		XMLNode kRoot = new XMLReader().read(strXml).children[0];
		foreach (XMLNode kText in kRoot.children)
		{
			texts[kText.GetAttributeAsString("id")] = kText.GetAttributeAsString("value");
		}
	}
}

/*
 * Keeps one artifact's level and experience as a SimpleSQL row keyed by artifact ID. AddExp adds
 * points to both current and lifetime totals, then fetches the matching Artifact from
 * ArtifactsManager to read level thresholds, refresh its behaviour on level-up and save.
 */
using UnityEngine;
using SimpleSQL;

public class ArtifactData 
{
	[PrimaryKey]
	public string ArtifactID { get; set; }
	public Artifact.ArtifactTypes ArtifactType{ get; set; }
	public int ArtifactLevel { get; set; }
	public int ArtifactExp { get; set; }
	public int ArtifactExpNext{ get; set; }
	public int ArtifactTotalExp{ get; set; }
	public bool ArtifactWasEnabled{ get; set; }
	public bool ArtifactWasRevealed{ get; set; }	

	public ArtifactData()
	{
		ArtifactExpNext = 4;
	}

	public void AddExp(int iValue)
	{
		ArtifactExp += iValue;
		ArtifactTotalExp += iValue;


		Artifact RelatedArtifact = ArtifactsManager.Instance.GetArtifact(this.ArtifactType);

		if (RelatedArtifact == null)
		{
			Debug.LogWarning("SET ArtifactExp --> RelatedArtifact is NULL!" + this.ArtifactType);
			return;

		}
		Debug.LogWarning(ArtifactExp+"/"+ArtifactExpNext);
		// Check artifact leveling. 
		if (ArtifactExpNext > 0 && this.ArtifactExp >= this.ArtifactExpNext)
		{
			// Level it up
			ArtifactExp = 0;
			ArtifactLevel++;
			if (ArtifactLevel < RelatedArtifact.ArtifactMaxLevel)
			{
				// The next threshold comes from the entry one past the new level, so reaching
				// level 2 reads LevelValues[3].
				ArtifactExpNext = RelatedArtifact.LevelValues[ArtifactLevel + 1].UpgradePieces;
			}


			RelatedArtifact.RefreshBehaviour();
		}

		RelatedArtifact.Save();
	}
}

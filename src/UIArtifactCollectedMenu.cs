/*
 * Fills a one-shot panel after an artifact piece is found. Setup records the artifact's level,
 * collects the piece through ArtifactsManager and compares the levels to tell a plain piece from a
 * completion or a level-up. It then shows the matching text, rarity icon, piece and ghost-piece
 * states, level labels and progress bar, and picks the new-level or progress group. Continue or
 * back restores camera input when the player is enabled and destroys the panel.
 */
using UnityEngine;

public class UIArtifactCollectedMenu : MonoBehaviour
{
    public UITextField ArtifactTitleText;
    public UITextField InfoText;

    public Transform ArtifactGhostIcons;
    public Transform ArtifactIcons;

    public GameObject IconCommon;
    public GameObject IconRare;
    public GameObject IconEpic;
    
    public GameObject ArtifactEffect;
    public GameObject LittleEffect;

    public GameObject NewLevelGroup;
    public GameObject ProgressLevelGroup;

    public GameObject LevelPaddle;

    public UIBar PiecesBar;

    public UIBitmapTextField LevelText;
    public UIBitmapTextField ArtifactLevelText;

	public UIButton ContinueButton;

	public UIBitmapTextField LevelProgressText;

    public void Setup(Artifact pArtifact)
    {
        // A null artifact destroys the panel at once, leaving nothing to show.
        if (pArtifact == null)
        {
			Debug.LogWarning("Invalid dropped artifact! , please check your code");
            Destroy(gameObject);
            return;
        }
		
		// The bar is initialized with the values from before the piece is collected, and it is set
		// to the values after it further down.
		PiecesBar.Init(pArtifact.Data.ArtifactExp, pArtifact.Data.ArtifactExpNext);	
		
		int oldlEvel = pArtifact.ArtifactLevel;

        string infoString = LocalizationsManager.GetLocaleString("artifact_piece_found");
        

        ArtifactsManager.Instance.CollectPiece(pArtifact.Data.ArtifactType);
		
		bool stayProgress = true;
		
		// A level change after CollectPiece means completion when the new level is 1 and a level
		// increase otherwise; either case replays the big effect by toggling it off and on.
		if (pArtifact.ArtifactLevel != oldlEvel)
		{
			if (pArtifact.ArtifactLevel == 1)
			{
				infoString = LocalizationsManager.GetLocaleString("artifact_completed");
				GameAudioManager.Instance.PlaySound("artifact_piece_menu", 1f);
			}
			else
			{
				infoString = LocalizationsManager.GetLocaleString("artifact_level_increase");
			}
			stayProgress = false;
			ArtifactEffect.SetActive(false);
			ArtifactEffect.SetActive(true);
			GameAudioManager.Instance.PlaySound("artifact_unlock", 1f);


			// Omniata analytics event
			if (BeastQuest_OmniataManager.Instance != null)
			{
				BeastQuest_OmniataManager.Instance.TrackItemCompleted(pArtifact.ArtifactName , pArtifact.ArtifactLevel);
			}
		}
        #region InfoText
        InfoText.text = infoString;
        #endregion

        #region Title
        ArtifactTitleText.text = pArtifact.ArtifactName;
        #endregion
		
       	#region Icons
        IconCommon.SetActive(pArtifact.ArtifactRarity == Artifact.ArtifactRarities.Common);
        IconRare.SetActive(pArtifact.ArtifactRarity == Artifact.ArtifactRarities.Rare);
        IconEpic.SetActive(pArtifact.ArtifactRarity == Artifact.ArtifactRarities.Epic);

		
		foreach (Transform tr in ArtifactIcons)
		{
		     tr.gameObject.SetActive(false);
		}
		
		Transform icon = ArtifactIcons.FindChild(pArtifact.Data.ArtifactType.ToString());
		
		if (icon != null)
		{
           icon.gameObject.SetActive(true); 
		}
	
		foreach (Transform tr in ArtifactGhostIcons)
		{
		     tr.gameObject.SetActive(false);
		}
		
		Transform GhosticonT = ArtifactGhostIcons.FindChild(pArtifact.Data.ArtifactType.ToString());
		
		// The progress view is used only when no level was gained and the artifact is still below
		// its max level.
		bool showProgress = stayProgress && pArtifact.ArtifactLevel < pArtifact.ArtifactMaxLevel;
		
		if (GhosticonT != null)
		{
           GhosticonT.gameObject.SetActive(true); 
		   
		   Transform pieces = GhosticonT.FindChild("Pieces");
		   Transform ghostpieces = GhosticonT.FindChild("GhostPieces");
		   
		   if (pieces != null && ghostpieces != null)
		   {
			   for (int i = 0 ; i < pieces.childCount ; i++)
			   {
				   Transform piece = pieces.FindChild("Piece" + i);
				   
				   if (piece != null)
				   {
					// Piece i is shown when i is below ArtifactExp, and its ghost is shown when i
					// is at or above it: with ArtifactExp 3, Piece0 to Piece2 show, and
					// GhostPiece3 onward shows.
					piece.gameObject.SetActive(pArtifact.Data.ArtifactExp - 1 >= i);
				   }
				   
				   // The small effect replays when the shown piece's index equals the artifact
				   // level; the piece sound then plays only outside the progress view.
				   if (piece != null && piece.gameObject.activeSelf && pArtifact.ArtifactLevel == i )
				   {
					    LittleEffect.SetActive(false);
					    LittleEffect.SetActive(true);
					    if (!showProgress)
					   	{
						    GameAudioManager.Instance.PlaySound("artifact_piece_menu", 1f);
					   	}
				   }
				    
				   Transform ghostPieceT = ghostpieces.FindChild("GhostPiece" + i);
				    
			       if (ghostPieceT != null)
				   {
					    ghostPieceT.gameObject.SetActive(pArtifact.Data.ArtifactExp - 1 < i);
				   }
			   }
		   }
		}
        #endregion

		
		
		#region Paddle
       
       


        LevelText.text = pArtifact.ArtifactLevel.ToString();
		LevelProgressText.text = pArtifact.ArtifactLevel.ToString();
        ArtifactLevelText.text = pArtifact.Data.ArtifactExp + "/" + pArtifact.Data.ArtifactExpNext;
		
		PiecesBar.SetValue(pArtifact.Data.ArtifactExp, pArtifact.Data.ArtifactExpNext);
        PiecesBar.gameObject.SetActive(showProgress);

        LevelPaddle.SetActive(pArtifact.ArtifactLevel > 0);
        #endregion

		if (showProgress)
		{
			GameAudioManager.Instance.PlaySound("artifact_reveal", 1f);
		}

        #region Groups


        NewLevelGroup.SetActive(!showProgress);
        ProgressLevelGroup.SetActive(showProgress);

        // Ghost icons appear only at level 0, while the full icons and the level paddle appear
        // from level 1 upward.
        ArtifactGhostIcons.gameObject.SetActive(pArtifact.ArtifactLevel == 0);
        ArtifactIcons.gameObject.SetActive(pArtifact.ArtifactLevel > 0);
        #endregion
		
		#region Button
		ContinueButton.transform.FindChild("Text").GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("continue");
		#endregion
    }

    void OnContinueClick(UIButton pButton)
    {
		// Camera input is restored only when the player component is enabled.
		if (WorldGame.Instance.Player.enabled)
		{
        	WorldGame.Instance.Cam.InputEnabled = true;
		}
        GameAudioManager.Instance.PlaySound("Interface/click");
        Destroy(gameObject);
    }
	
	private void OnBackButtonAction()
	{
		// Back maps to Continue only when that button is active and in its Normal state.
		UIButton btClose = transform.FindChild("ContinueButton").GetComponent<UIButton>();
		if (btClose != null && btClose.gameObject.activeInHierarchy && btClose.State == UIButton.StateType.Normal)
		{
			this.OnContinueClick(btClose);
		}
	}
}

using UnityEngine;

public class HabitatsManager : MonoBehaviour {

	public Habitat CurrentHabitat;
	public ParticleSystem atmosfericFx1;
	public ParticleSystem atmosfericFx2;
	
	private void OnSetCurrentHabitat(Habitat _currentHabitat)
	{
		Debug.Log("SET CURRENT HABITAT"+_currentHabitat);
		
		if(CurrentHabitat == _currentHabitat)
		    return;
		
		CurrentHabitat = _currentHabitat;
		
		if(atmosfericFx1!=null)
			atmosfericFx1.enableEmission = CurrentHabitat.hasAtmosfericFx1;
			
		if(atmosfericFx2!=null) 
			atmosfericFx2.enableEmission = CurrentHabitat.hasAtmosfericFx2;
		
		//view distance
		GameObject.FindGameObjectWithTag("MainCamera").camera.farClipPlane = CurrentHabitat.viewDistance;
		
		//music vars
		GameAudioManager.Instance.FadeInTime = CurrentHabitat.fadeInMusicTime;
		
		//Check if Camera too close to the mesh clip and adjust it, since the main camera is not using Habitats logic
		Camera.main.farClipPlane = CurrentHabitat.viewDistance;
		Camera.main.farClipPlane += 40;
		
		
		//PLay habitat music
		GameAudioManager.Instance.PlayOpenWorldMusic();
	}
	
	private void OnCheckActivationCurrentHabitat()
	{
		CurrentHabitat.OnCheckEntitiesActivation();
	}
	
	// This message are checked before creating a battle examples: creating world cinematic, ...etc
	private void OnCheckActivationCurrentHabitatException(WorldEntity exception)
	{
		CurrentHabitat.OnCheckEntitiesActivation(exception);
	}
	
	private void OnInitBattle(BattleData currentBattleData)
	{
		if(CurrentHabitat!=null)
			CurrentHabitat.DeactivateAllEntities(currentBattleData.transform.parent.GetComponent<WorldEntity>());
	}
	
	private void OnOpenWorldEnable()
	{
		Debug.Log("OPEN WORLD ENABLE"+CurrentHabitat.name);
	}
	
	public static HabitatsManager Instance = null;
	// Use this for initialization
	void Awake () 
	{
		Instance = this;
		RenderSettings.skybox.SetColor("_Tint", new Color(0.5f,0.5f,0.5f));

		foreach(Renderer _mr in FindObjectsOfType(typeof(Renderer)))
		{
			_mr.enabled = false;
		}
		
		foreach(Animator _anim in FindObjectsOfType(typeof(Animator)))
		{
			_anim.enabled = false;
		}
	}
}

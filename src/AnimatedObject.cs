/*
 * Keeps a child Animator frozen on the first frame of animName, resetting it on each enable, and
 * plays it at animSpeed when OnPlayAnimation is called.
 */
using UnityEngine;

public class AnimatedObject : MonoBehaviour
{
    #region Declarations
	
    protected Animator animatorComp;
	
	public string animName;
	public float animSpeed=1.0f;
	
    #endregion Declarations
	
    #region Unity Callbacks

    void OnEnable()
    {
		OnGoToStartState();
	}
	
	
    void OnPlayAnimation ()
    {
		animatorComp.enabled=true;
        animatorComp.Play(animName,0,0);
		animatorComp.speed=animSpeed;

    }
	
    void OnGoToStartState ()
    {
		animatorComp.enabled=true;
        animatorComp.Play(animName,0,0);
		animatorComp.speed=1;
		// Speed 1 with a zero-length Update applies the first-frame pose right away; speed 0 then
		// holds that pose until OnPlayAnimation.
		animatorComp.Update(0);
		animatorComp.speed=0;

    }		
	

    void Awake()
    {
		animatorComp = GetComponentInChildren<Animator>();
		animatorComp.speed=0;		
    }

    void Start()
    {
    }

    #endregion Unity Callbacks
}

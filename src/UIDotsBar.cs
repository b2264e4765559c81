/*
 * Drives a row of dots found under a Dots child as Dot0, Dot1 and so on, each with On and Off
 * children. SetBar shows On for the first activeNum dots and Off for the first maxActive dots, and
 * it can animate the newest active dot. SkipAnim jumps every On animation to its end.
 */
using UnityEngine;

public class UIDotsBar : MonoBehaviour 
{
	protected Transform dotsParent;
	protected int totalDots;
	protected Transform[] dots;
	
	void Awake()
	{
		dotsParent = transform.FindChild("Dots");
		totalDots = dotsParent.childCount;
		dots = new Transform[totalDots];
		
		for(int i=0;i<totalDots;++i)
		{
			dots[i] = dotsParent.FindChild("Dot"+i);
		}
	}
	
	public void SetBar(int activeNum, int maxActive, bool bShowDotsAnim = false)
	{
		// Awake runs again here if SetBar is called before the component has woken.
		if(dots == null)
		{
			Awake();
		}
		
		for(int i=0;i<totalDots;++i)
		{
			dots[i].FindChild("On").gameObject.SetActive(i<activeNum);
			dots[i].FindChild("Off").gameObject.SetActive(i<maxActive);
			
			// For example, activeNum 3 animates Dot2, and activeNum 0 animates none.
			if(i == activeNum - 1 && bShowDotsAnim)
			{
				dots[i].FindChild("On").GetComponent<Animation>().Play();
			}
		}
	}
	
	public void SkipAnim()
	{
		if(dots == null)
		{
			Awake();
		}
			
		for(int i=0;i<totalDots;++i)
		{
			Animation anim = dots[i].FindChild("On").GetComponent<Animation>();
			anim[anim.clip.name].time = anim[anim.clip.name].length;
			anim.Sample();
			anim.Play();
		}
	}
}

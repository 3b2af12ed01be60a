/*
 * Fires the "FadeIn" and "FadeOut" triggers on this object's Animator through a static instance.
 * OnEnable fills ins and anim when they are still null, so the methods have both after enabling.
 */
using UnityEngine;

public class PanelBGFade : MonoBehaviour
{
	public static PanelBGFade ins;
	Animator anim;
	void Awake(){
		ins = this;
		anim = GetComponent<Animator> ();
	}
	void OnEnable(){
		if (ins == null) {
			ins = this;
		}
		if (anim == null) {
			anim = GetComponent<Animator> ();
		}
	}
	public void FadeIn(){
		anim.SetTrigger ("FadeIn");
	}
	public void FadeOut(){
		anim.SetTrigger ("FadeOut");
	}
}

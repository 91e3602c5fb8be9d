/*
 * Shows the splash screen, then loads Scene1. Start makes the fader opaque and fades it to clear
 * over 0.7 seconds. FadeOutEnd then hides it and waits 2 seconds before FadeIn fades it back to
 * opaque. FadeInEnd then loads Scene1. Escape quits at any point.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {
	
	public GameObject splashScreenFader;
	
	void Start () {
		FadeOut();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKey(KeyCode.Escape)) {
			Application.Quit();
		}
	}
	
	private void FadeOut() {
		Color color = splashScreenFader.renderer.material.color;
		color.a = 1;
		splashScreenFader.renderer.material.color = color;
		splashScreenFader.SetActive(true);
		// The completion callback goes to this object, which holds FadeOutEnd, rather than to the
		// fader being tweened.
		iTween.FadeTo(splashScreenFader, iTween.Hash("alpha", 0, "time", 0.7f, "oncomplete", "FadeOutEnd", "oncompletetarget", gameObject, "easetype", "easeInSine" ));
	}
	
	private void FadeOutEnd() {
		Color color = splashScreenFader.renderer.material.color;
		color.a = 0;
		splashScreenFader.renderer.material.color = color;
		splashScreenFader.SetActive(false);
		Invoke("FadeIn", 2f);
	}
	
	public void FadeIn() {
		Color color = splashScreenFader.renderer.material.color;
		color.a = 0;
		splashScreenFader.renderer.material.color = color;
		splashScreenFader.SetActive(true);
		iTween.FadeTo(splashScreenFader, iTween.Hash("alpha", 1, "time", 0.7f, "oncomplete", "FadeInEnd", "oncompletetarget", gameObject, "easetype", "easeOutSine" ));
	}
	
	private void FadeInEnd() {
		Application.LoadLevel("Scene1");
	}
}

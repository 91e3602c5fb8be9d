// Stand-in for iTween, the tweening library: a small working replacement with only FadeTo and Hash, as
// src/ calls them. A fade runs as a behaviour on its target, in the engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour {
	Hashtable args;
	List<KeyValuePair<Material, float>> fades;
	float alpha, time, elapsed;

	public static Hashtable Hash(params object[] pairs) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < pairs.Length; i += 2) hash[pairs[i]] = pairs[i + 1];
		return hash;
	}

	// Fades the alpha of the target's materials and its children's from their values to args "alpha"
	// over args "time" seconds, then sends args "oncomplete" to args "oncompletetarget" or the target.
	public static void FadeTo(GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.alpha = Convert.ToSingle(args["alpha"]);
		tween.time = Convert.ToSingle(args["time"]);
		tween.fades = target.Subtree().Select(go => go.renderer).Where(r => r != null).Select(r => new KeyValuePair<Material, float>(r.material, r.material.color.a)).ToList();
	}

	void Update() {
		elapsed += Time.deltaTime;
		float t = Math.Min(1, elapsed / time);
		float eased = (string)args["easetype"] == "easeInSine" ? 1 - (float)Math.Cos(t * Math.PI / 2) : (string)args["easetype"] == "easeOutSine" ? (float)Math.Sin(t * Math.PI / 2) : t;
		foreach (KeyValuePair<Material, float> fade in fades) {
			Color color = fade.Key.color;
			color.a = fade.Value + (alpha - fade.Value) * eased;
			fade.Key.color = color;
		}
		if (t < 1) return;
		gameObject.components.Remove(this);
		GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
		if (args["oncomplete"] is string) receiver.Send((string)args["oncomplete"]);
	}
}

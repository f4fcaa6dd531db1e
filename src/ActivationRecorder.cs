/*
 * Keeps a saved on/off flag under ID and applies it to this object and PairGos, with AdverseGos
 * always set the opposite way; CheckActivation reads the flag, SetActive writes it first.
 */
using System;

using UnityEngine;

public class ActivationRecorder : MonoBehaviourWithID {
	public bool DefaultActivation;
	public GameObject[] PairGos;
	public GameObject[] AdverseGos;

	public virtual void CheckActivation() {
		bool isActive = SaveHandler.GetValue(ID, DefaultActivation);

		gameObject.SetActive(isActive);
		Array.ForEach(PairGos, n => n.SetActive(isActive));
		Array.ForEach(AdverseGos, n => n.SetActive(!isActive));
	}

	public virtual void SetActive(bool active) {
		SaveHandler.SetValue(ID, active);

		gameObject.SetActive(active);
		Array.ForEach(PairGos, n => n.SetActive(active));
		Array.ForEach(AdverseGos, n => n.SetActive(!active));
	}
}

/*
 * Two public methods that either hide or destroy the object carrying this component.
 */
using UnityEngine;

public class daji_baodianDestroyself : MonoBehaviour {

	public void OnSetSelfActive(){
		this.gameObject.SetActive (false);
	}
	public void  OnDestroyself(){
		Destroy(this.gameObject);
	}
}

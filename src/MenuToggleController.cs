/*
 * Copies this object's Toggle state onto another object's active flag when called.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuToggleController : MonoBehaviour {
	Toggle toggle;
	
	void Start () {
		toggle = this.GetComponent<Toggle>();
	}
	public void OnToggleChangeed(GameObject image)
	{
		image.SetActive(toggle.isOn);
	}

}

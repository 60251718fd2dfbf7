using UnityEngine;
using UnityEngine.UI;

public class FontBlinking : MonoBehaviour {

	public Text loadingText;
	public float minOpacity;
	public float r;
	private float angle;

	// Use this for initialization
	void Start () {
		angle = 0;
	}
	
	// Update is called once per frame
	void FixedUpdate () {

		// The value swings between minOpacity and minOpacity + 2r and is clamped to [minOpacity,
		// 1]; e.g. minOpacity 0.2 and r 0.4 gives 0.2 to 1.
		float opacity = Mathf.Clamp(Mathf.Cos(angle)*r + minOpacity + r, minOpacity, 1);
		Color color = new Vector4 (loadingText.color.r,loadingText.color.g,loadingText.color.b ,opacity);
		loadingText.color = color;  
		// The step is per fixed step, not per second, so the blink rate follows the physics time
		// step: 0.05 rad at 50 Hz gives about 2.5 s per cycle.
		angle+=0.05f;
	}
}

/*
 * Abstract base that lets callers ask whether a play button is held.
 */
using UnityEngine;

public abstract class BasePlayBtn : MonoBehaviour{

	// 根据按键动画表现是否结束来判断是否释放重音，仅针对于SwitchStyle轨迹
	public abstract bool IsBtnPressing();
}

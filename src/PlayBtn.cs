/*
 * Button whose pressed state is set from outside through isBtnPressing and reported by
 * IsBtnPressing.
 */
using UnityEngine;

public class PlayBtn : BasePlayBtn {

	private  bool _isBtnPressing = false;

	public bool isBtnPressing {
		get{ return _isBtnPressing; }
		set{ _isBtnPressing = value; }
	}

	public override bool IsBtnPressing(){
		return _isBtnPressing;
	}
}

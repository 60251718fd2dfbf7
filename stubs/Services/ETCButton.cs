// Stand-in for the on-screen button asset (ETCButton): the sprites it shows when released and pressed.
// The host program presses it by doing what its events do (PlayBtn.isBtnPressing and ButtonManager).
using UnityEngine;

public class ETCButton : MonoBehaviour
{
	public Sprite normalSprite;
	public Sprite pressedSprite;
}

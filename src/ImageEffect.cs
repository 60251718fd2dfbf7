/*
 * Drives the row of beat markers under this object. Awake gathers every child Novice and Animation
 * and resets all markers to the normal sprite. Callers then recolor a marker per note with
 * SetNoviceColor and pulse it per beat with EnlargeEffectFunc. The hit flag that SetNoviceColor
 * writes is what EnlargeEffectFunc later reads to pick the animation. One index addresses both
 * arrays, so the children must hold Novice and Animation components in matching order.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageEffect : MonoBehaviour
{
    Novice[] MyNovice;
    [HideInInspector]
    public Animation[] MyAniamtion;
    public Sprite APressed;
    public Sprite BPressed;
    public Sprite BPresseding;
    public Sprite BReleased;
    public Sprite normal;
    void Awake()
    {
        MyNovice = GetComponentsInChildren<Novice>();
        MyAniamtion = GetComponentsInChildren<Animation>();
        setspritenormal();
    }
    public void EnlargeEffectFunc(int _index)
    {
        // Reads the flag last set by SetNoviceColor for this marker, so a marker flagged true
        // plays the hit animation.
        if (MyNovice[_index].iSaccurateHitTime)
        {
            MyAniamtion[_index].Play("NoviceHitAnimation");
        }
        else
        {
            MyAniamtion[_index].Play("NoviceNomalAnimation");
        }

    }
    /// <summary>
    /// offset is not read here; _state picks the sprite, and a state outside the four cases keeps
    /// the current sprite while still flagging the marker.
    /// </summary>
    public void SetNoviceColor(int j, bool _b, int offset, int _state)
    {
        if (_b)
        {
            MyNovice[j].iSaccurateHitTime = true;
            switch (_state)
            {
                case (int)RPGBeatNote.APressed:
                    MyNovice[j].gameObject.GetComponent<Image>().sprite = APressed;
                    break;
                case (int)RPGBeatNote.BPressed:
                    MyNovice[j].gameObject.GetComponent<Image>().sprite = BPressed;
                    break;
                case (int)RPGBeatNote.BPresseding:
                    MyNovice[j].gameObject.GetComponent<Image>().sprite = BPresseding;
                    break;
                case (int)RPGBeatNote.BReleased:
                    MyNovice[j].gameObject.GetComponent<Image>().sprite = BReleased;
                    break;
                default:
                    break;
            }
        }
        else
        {
            MyNovice[j].iSaccurateHitTime = false;
            MyNovice[j].gameObject.GetComponent<Image>().sprite = normal;
        }
    }
    public void setspritenormal()
    {
        for (int i = 0; i < MyNovice.Length; i++)
        {
            MyNovice[i].gameObject.GetComponent<Image>().sprite = normal;

        }
    }
}

/*
 * Switches among three dog figures so that only the one last used is active, and fires that
 * figure's Hit trigger. A normal hit is refused while a special animation is still playing its
 * first part, so the special one is not cut short.
 */
using UnityEngine;

public class PeiJueController : MonoBehaviour
{
    public GameObject NormalDog, XiuJiRouDog, DuoShanDog;

    private Animator normalDogAnimator, XiuJiRouDogAnimator, DuoShanDogAnimator;
    private GameObject currentGameObject;

    private string XiuJiRouDogAnimatorName = "peijue_gou01";
    private string DuoShanDogAnimatorName = "peijue_gou02";

    void Awake()
    {
        normalDogAnimator = NormalDog.GetComponent<Animator>();
        XiuJiRouDogAnimator = XiuJiRouDog.GetComponent<Animator>();
        DuoShanDogAnimator = DuoShanDog.GetComponent<Animator>();
        // The normal dog starts as current, so the first switch deactivates it.
        currentGameObject = NormalDog;
    }

    public void SetDognormaldAniamtion()
    {
        if (!CanPlayNormalAnimation())
        {
            return;
        }
        SetCurrentObject(NormalDog);
        normalDogAnimator.SetTrigger("Hit");
    }

    public void SetDogXiuJiRoudAniamtion()
    {
        SetCurrentObject(XiuJiRouDog);
        XiuJiRouDogAnimator.SetTrigger("Hit");
    }

    public void SetDogDuoShandAniamtion()
    {
        SetCurrentObject(DuoShanDog);
        DuoShanDogAnimator.SetTrigger("Hit");
    }

    bool CanPlayNormalAnimation()
    {
        if (currentGameObject == XiuJiRouDog)
        {
            // Blocks a normal hit while the special clip is in its first 70 percent: at
            // normalizedTime 0.5 the call returns false, and at 0.8 it goes through.
            if (XiuJiRouDog.activeSelf && XiuJiRouDogAnimator.GetCurrentAnimatorStateInfo(0).IsName(XiuJiRouDogAnimatorName))
            {
                if (XiuJiRouDogAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.7f)
                {
                    return false;
                }
            }
        }
        else if (currentGameObject == DuoShanDog && DuoShanDog.activeSelf)
        {
            if (DuoShanDogAnimator.GetCurrentAnimatorStateInfo(0).IsName(DuoShanDogAnimatorName))
            {
                if (DuoShanDogAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.7f)
                {
                    return false;
                }
            }
        }
        return true;
    }

    void SetCurrentObject(GameObject DogObject)
    {
        // Deactivates the previous figure before activating the new one; asking for the current
        // figure changes nothing.
        if (currentGameObject != DogObject)
        {
            currentGameObject.SetActive(false);
            currentGameObject = DogObject;
            DogObject.SetActive(true);
        }
    }
}

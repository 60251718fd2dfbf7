/*
 * Plays a held-button combo chain on the player skill animator. combo1 runs until it is 90 percent
 * done, then the hit1 flag on AvatarController picks combo2 or combo4. combo2End later uses hit2
 * to pick combo3 or combo5. Each ending branch waits for its clip to finish and for the animator
 * to return to normal before calling ResetSkill with the combo number.
 */
using UnityEngine;
using System.Collections;

public class SkillController : MonoBehaviour
{
    private AvatarController avatarController;
    private Animator CurrentAnimator;

    void Awake()
    {
        // Requires an object tagged GameController that carries an AvatarController with a
        // playerSkill animator.
        avatarController = GameObject.FindWithTag("GameController").GetComponent<AvatarController>();
        CurrentAnimator = avatarController.playerSkill.GetComponent<Animator>();
    }

    //长按按钮 开始释放技能1
    public void Combo1Start()
    {
        StartCoroutine(IECombo1Start());
    }

    IEnumerator IECombo1Start()
    {
        CurrentAnimator.SetTrigger("combo1");
        // The loop also ends as soon as the animator is in neither state, so combo1End can run
        // before the 90 percent mark.
        while (CurrentAnimator.GetCurrentAnimatorStateInfo(0).IsName("6Combo_1") || CurrentAnimator.GetCurrentAnimatorStateInfo(0).IsName("normal"))
        {
            if (CurrentAnimator.GetCurrentAnimatorStateInfo(0).IsName("6Combo_1") && CurrentAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f)
            {
                break;
            }
            yield return null;
        }
        combo1End();
    }

    //Combo1 一次长按中只触发一次  1完成，技能1完成。 2完成，触发技能2
    private void combo1End()
    {
        if (avatarController.hit1)
        {
            CurrentAnimator.SetTrigger("combo2");
            Debug.Log("切换动画------combo2");
            // Clearing hit1 here means a later combo1 needs a new hit to reach combo2.
            avatarController.hit1 = false;
        }
        else
        {
            CurrentAnimator.SetTrigger("combo4");
            StartCoroutine(Combo3OrCombo4OrCombo5End(4));
        }
    }

    public void combo2End()
    {
        if (avatarController.playerSkill.activeSelf)
        {
            if (avatarController.hit2)
            {
                CurrentAnimator.SetTrigger("combo3");
                avatarController.hit2 = false;
                StartCoroutine(Combo3OrCombo4OrCombo5End(3));
            }
            else
            {
                CurrentAnimator.SetTrigger("combo5");
                StartCoroutine(Combo3OrCombo4OrCombo5End(5));
            }
        }
        else
        {
            Debug.LogError("当前动画不是活跃状态");
        }
    }

    IEnumerator Combo3OrCombo4OrCombo5End(int comboNub)
    {
        // Waits in three stages: until combo1 and combo2 have been left, until the combo 3, 4 or 5
        // clip has finished once, and until normal has run past 10 percent.
        while (CurrentAnimator.GetCurrentAnimatorStateInfo(0).IsName("6Combo_1") || CurrentAnimator.GetCurrentAnimatorStateInfo(0).IsName("6Combo_2"))
        {
            yield return null;
        }

        while (CurrentAnimator.GetCurrentAnimatorStateInfo(0).IsName("6Combo_3") || CurrentAnimator.GetCurrentAnimatorStateInfo(0).IsName("6Combo_4") || CurrentAnimator.GetCurrentAnimatorStateInfo(0).IsName("6Combo_5"))
        {
            if (CurrentAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
            {
                break;
            }
            yield return null;
        }
        while (!CurrentAnimator.GetCurrentAnimatorStateInfo(0).IsName("normal") || (CurrentAnimator.GetCurrentAnimatorStateInfo(0).IsName("normal") && CurrentAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.1f))
        {
            yield return null;
        }
        avatarController.ResetSkill(comboNub);
    }
}

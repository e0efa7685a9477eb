/*
 * Plays a staggered enter or exit animation for each list entry according to its sibling position.
 * The first sibling briefly enables the parent's vertical layout so that positions are computed
 * before the animators take over, and the last sibling restores the layout afterwards.
 */
using System.Collections;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class GameItem : MonoBehaviour
{
    private void OnDisable()
    {
        // Coroutines can only start on an active object, so the exit animation runs only while the
        // entry is still active in the hierarchy.
        if (gameObject.activeInHierarchy)
            StartCoroutine(PlayAnimation(true));
    }

    private void OnEnable()
    {
        StartCoroutine(PlayAnimation());
    }

    IEnumerator PlayAnimation(bool isExit = false)
    {
        var index = GetComponent<RectTransform>().GetSiblingIndex();

        LogUtil.LogError("PlayAnimation 1:" + name + " " + index);
        // Every entry waits 0.1 s per index before animating, so the entry at index 3 starts 0.3 s
        // later.
        if (index == 0)
        {
            //第一个菜单设置游戏自动布局
            GetComponentInParent<VerticalLayoutGroup>().enabled = true;
            yield return new WaitForEndOfFrame();
            GetComponentInParent<VerticalLayoutGroup>().enabled = false;
        }
        //等待一帧让自动布局系统去设置排版但是先gameObject.setActive(false)
        yield return new WaitForSeconds(index * 0.1f);

        LogUtil.LogError("PlayAnimation 2:" + name + " " + Time.realtimeSinceStartup);

        var animator = GetComponent<Animator>();
        animator.Update(0);
        animator.Play(isExit == false ? "OnEnter" : "OnExit");

        // The last sibling re-enables the layout 0.5 s after starting its own animation, once the
        // others have begun.
        if (index == transform.parent.childCount - 1)
        {
            //所有菜单执行掉设置游戏自动布局
            yield return new WaitForSeconds(0.5f);
            GetComponentInParent<VerticalLayoutGroup>().enabled = true;
        }
    }

    private void Update()
    {
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Layout and counting-animation helpers of the views.
/// </summary>
public static class UIExtension
{
    private const float INT_TWEEN_DURATION = 0.5f;
    private const float EXP_FILL_DURATION = 0.5f;

    public static void SetAnchoredPosition3D_Y(this Transform transform, float y)
    {
        RectTransform rectTransform = (RectTransform)transform;
        Vector3 position = rectTransform.anchoredPosition3D;
        rectTransform.anchoredPosition3D = new Vector3(position.x, y, position.z);
    }

    public static void SetHeight(this Transform transform, float height)
    {
        RectTransform rectTransform = (RectTransform)transform;
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
    }

    /// <summary>
    /// Counts the label from from to to.
    /// </summary>
    public static Tweener DoIntValueTween(this Text text, int from, int to, float duration = INT_TWEEN_DURATION)
    {
        return DoIntValueTween(text, from, to, value => text.text = value.ToString(), duration);
    }

    /// <summary>
    /// Counts from from to to, handing each value to onUpdate instead of writing the label.
    /// </summary>
    public static Tweener DoIntValueTween(this Text text, int from, int to, Action<int> onUpdate, float duration = INT_TWEEN_DURATION)
    {
        int value = from;
        onUpdate(value);
        return DOTween.To(() => value, v =>
        {
            value = v;
            onUpdate(v);
        }, to, duration);
    }

    /// <summary>
    /// Position of the index-th item of a list that starts at start and steps by one item and one
    /// spacing.
    /// </summary>
    public static float GetItemPosition(List<ResponseSection> sections, int index, float start, float itemHeight, float spacing)
    {
        return start + index * (itemHeight + spacing);
    }

    /// <summary>
    /// Fills the experience slider from before to after. Each time it reaches the experience the
    /// next level needs, the level goes up: onLevel gets the new level and its level-up coins, and
    /// the slider starts again from empty with the rest. onEnd gets whether any level was gained.
    /// </summary>
    public static void DoSliderLevelAndExp(MonoBehaviour owner, Slider slider, Text txtLevel, float before, float after, int level, Action<int, int> onLevel, Action<bool> onEnd)
    {
        owner.StartCoroutine(FillExp(slider, txtLevel, before, after, level, onLevel, onEnd));
    }

    private static IEnumerator FillExp(Slider slider, Text txtLevel, float before, float after, int level, Action<int, int> onLevel, Action<bool> onEnd)
    {
        ServerData serverData = ServerConfig.GetInstance().GetServerData();
        int maxLevel = serverData.userLevel.GetMaxlevel();
        bool levelUp = false;
        while (true)
        {
            float needExp = serverData.userLevel.GetLevelExp(level + 1);
            bool reachesNext = level + 1 < maxLevel && after >= needExp;
            float target = reachesNext ? needExp : after;
            slider.maxValue = needExp;
            for (float time = 0; time < EXP_FILL_DURATION; time += Time.deltaTime)
            {
                slider.value = Mathf.Lerp(before, target, time / EXP_FILL_DURATION);
                yield return null;
            }
            slider.value = target;
            if (!reachesNext)
            {
                break;
            }
            level++;
            levelUp = true;
            txtLevel.text = level.ToString();
            onLevel(level, serverData.userLevel.GetLevelUpCoin(level));
            after -= needExp;
            before = 0;
        }
        onEnd(levelUp);
    }
}

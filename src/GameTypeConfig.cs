/*
 * A serializable inspector entry that pairs a game type with two icon sprites and an on flag.
 */
using System;
using UnityEngine;

[Serializable]
public class GameTypeConfig
{
    [SerializeField]
    public GameType gameType;
    [SerializeField]
    public Sprite icon;
    [SerializeField]
    public Sprite ktIcon;
    [SerializeField]
    public bool isOn = false;//调用时必须用 GameConfig 转换 考虑 KT
}

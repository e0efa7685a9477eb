/*
 * Serializable UnityEvent carrying a GameMessage to listeners assigned in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace NumberLink
{
    [Serializable]
    public class GameMessageEvent : UnityEvent<GameMessage>
    {
    }
}

/*
 * DelayCall has an empty body, so calling it never runs the action.
 */
using System;
using UnityEngine;

public class MonoDelay : BaseMonoSingleton<MonoDelay>
{
    public static void DelayCall(float time, Action action) { }
}

/*
 * Opens the pause menu; it carries no data besides its view type.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class PauseContext : BaseContext
{

    public PauseContext () : base(UIType.PauseView)
    {
    }
}

/*
 * Opens the player level popup; it carries no data besides its view type.
 */
using Pelvavik;
using UnityEngine;

public class PlayerLevelContext : BaseContext
{

    public PlayerLevelContext() : base(UIType.PlayerLevelView)
    {
    }
}

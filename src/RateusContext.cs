/*
 * Opens the rate-us popup; it carries no data besides its view type.
 */
using Pelvavik;
using UnityEngine;

public class RateusContext : BaseContext
{
    public RateusContext() : base(UIType.RateusView)
    {
    }
}

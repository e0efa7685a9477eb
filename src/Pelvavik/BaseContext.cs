namespace Pelvavik
{
    /// <summary>
    /// One entry of the UI stack: the view type to show and the data the view reads on enter.
    /// </summary>
    public class BaseContext
    {
        public UIType ViewType { get; private set; }

        public BaseContext(UIType viewType)
        {
            ViewType = viewType;
        }
    }
}

namespace Plumber
{
    /// <summary>
    /// The editor's menu of options for a cell.
    /// </summary>
    public class UINodeOptions : MonoSingleton<UINodeOptions>
    {
        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}

// Stand-in for the in-game log viewer plug-in: Reporter (showing it only records and logs).
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public bool show;

    public void doShow()
    {
        show = true;
        Debug.Log("[Reporter] shown");
    }
}

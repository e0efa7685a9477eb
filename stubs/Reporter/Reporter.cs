// Stand-in for the in-game log viewer plug-in: Reporter (showing it only logs).
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public void doShow()
    {
        Debug.Log("[Reporter] shown");
    }
}

/*
 * Holds the inspector-set launcher configuration in a static Instance that survives scene loads,
 * so the launcher can read it at start.
 */
using UnityEngine;

public class GameLauncherConfigCtl : MonoBehaviour {

    [SerializeField]
    public GameLauncherConfig gameLauncherConfig;

    public static GameLauncherConfigCtl Instance;
    // Use this for initialization
    void Awake () {
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
	}
}

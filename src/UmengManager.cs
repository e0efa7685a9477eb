/*
 * Keeps one object alive across scene loads and forwards app pause, resume and quit events to
 * Umeng Analytics.
 */
using UnityEngine;
using Umeng;

public class UmengManager : MonoBehaviour {

  void Awake () {
    DontDestroyOnLoad(gameObject);
  }

  void OnApplicationPause (bool isPause)
  {
    if (isPause) {
      Analytics.onPause();
    } else {
      Analytics.onResume();
    }

  }

  void OnApplicationQuit ()
  {
    Analytics.onKillProcess();
  }
}

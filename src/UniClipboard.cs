using UnityEngine;
using System;

public class UniClipboard {

  private static IBoard _board;
  private static IBoard board {
    get {
      if (_board == null) {
#if UNITY_EDITOR
        _board = new EditorBoard();
#elif UNITY_ANDROID
        _board = new AndroidBoard();
#endif
      }
      return _board;
    }
  }


  /// <summary>
  /// Copy to clipboard.
  /// </summary>
  /// <param name="str">String to copy to clipboard.</param>
  public static void SetText(string str) {
    Debug.Log("SetText");
    board.SetText(str);
  }

  /// <summary>
  /// Paste from clipboard.
  /// </summary>
  /// <returns>String pasted from clipboard.</returns>
  public static string GetText() {
    return board.GetText();
  }
}


class EditorBoard : IBoard {
  public void SetText(string str) {
    GUIUtility.systemCopyBuffer = str;
  }

  public string GetText() {
    return GUIUtility.systemCopyBuffer;
  }
}



class AndroidBoard : IBoard {
#if UNITY_ANDROID
  AndroidJavaClass cb = new AndroidJavaClass("jp.ne.donuts.uniclipboard.Clipboard");
#endif

  public void SetText(string str) {
    Debug.Log("Set Text At AndroidBoard: " + str);
#if UNITY_ANDROID
    cb.CallStatic("setText", str);
#endif
  }

  public string GetText() {
#if UNITY_ANDROID
    return cb.CallStatic<string>("getText");
#else
    return null;
#endif
  }
}

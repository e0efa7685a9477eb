/*
 * Shows short messages in one shared toast, loaded from the Prefabs/Toast resource when none
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour {
    public Text messageText;
    public RectTransform rectTransform;
    private int showTimes = 0;
    public static Toast toast;

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setMessage(string message)
    {
        // Each message adds one pending hide, and the object is destroyed only when the count
        // returns to zero. With messages at 0 s and 1 s, the count reaches 2, drops to 1 at 3 s
        // and to 0 at 4 s.
        this.showTimes ++;
        messageText.text = message;
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        Invoke("hideMessage", 3f);
    }

    private void hideMessage() {
        this.showTimes--;
        if(this.showTimes == 0) {
            // Clearing the static makes the next showToast create a fresh instance.
            toast = null;
            Destroy(this.gameObject);
        }
        
    }

    public static void showToast(string message) {
        if(toast!= null) {
            toast.setMessage(message);
        }
        else {
            GameObject toastPrefabObject = (GameObject)Resources.Load("Prefabs/Toast");
            GameObject toastObject = GameObject.Instantiate((GameObject)toastPrefabObject);
            toast = toastObject.GetComponent<Toast>();
            toast.setMessage(message);
        }
        
    }
}

/*
 * Plays audioId once on each Button click, unless the GameObject also carries ButtonAudioIgnore.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonAudio : MonoBehaviour
{
    public eAudioId audioId;

    private Button button;
    public EventTriggerType eventTriggerType = EventTriggerType.PointerClick;

    void Awake()
    {
        button = GetComponent<Button>();
    }

    private void OnEnable()
    {        
        // Added on enable and removed on disable, so repeated enabling never stacks duplicate
        // listeners.
        button.onClick.AddListener(PlayOneShot);
    }

    private void OnDisable()
    {
        button.onClick.RemoveListener(PlayOneShot);
    }

    void PlayOneShot()
    {
        // Checked at click time, so adding ButtonAudioIgnore later mutes the button without
        // removing this component.
        if (GetComponent<ButtonAudioIgnore>() == null)
        {
            AudioManager.PlayOneShot(audioId);      
        }
    }
}

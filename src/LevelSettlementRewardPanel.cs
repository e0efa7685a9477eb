/*
 * Panel whose box-fly event plays the level-up box sound; the other hooks do nothing.
 */
using UnityEngine;

public class LevelSettlementRewardPanel : MonoBehaviour
{

    void Start()
    {
        
    }

    void Update()
    {

    }
    public void onBoxOpen(){

    }
    public void onBoxFly()
    {
        AudioManager.PlayOneShot(eAudioId.levelUp_box);
    }
}

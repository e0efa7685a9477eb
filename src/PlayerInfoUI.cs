/*
 * Shows the player's level, coins and experience bar from GameData, and restarts the bar's enter
 * or exit animation. Nothing here updates the display on its own, so Refresh must be called again
 * after any change.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoUI : MonoBehaviour {

    [SerializeField] private Slider sliderPlayerExp;

    [SerializeField] private Text txtLevel;

    [SerializeField] private Text txtCoin;

    [SerializeField] private Animator animator;

    public void Refresh() {
        PlayerData playerData = GameData.GetPlayerData();
        // The bar's maximum is the experience the server table gives for the next level; for
        // example, a level 3 player is measured against GetLevelExp(4).
        sliderPlayerExp.maxValue = ServerConfig.GetInstance().ServerData.userLevel.GetLevelExp(GameData.GetPlayerData().Level + 1);
        sliderPlayerExp.value = GameData.GetPlayerData().Exp;
        this.txtLevel.text = string.Format("LV.{0}", playerData.Level);
        this.txtCoin.text = string.Format("{0}", playerData.Coin);
    }

    public void PlayEnter() {
        animator.Play("OnEnter", -1, 0f);
    }

    public void PlayExit() {
        animator.Play("OnExit", -1, 0f);
    }
}

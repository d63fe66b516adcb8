/*
 * Shows banner, interstitial and rewarded ads through the ZplayYUMI helper. A finished rewarded ad
 * becomes the in-game reward that RewardNumSet chose beforehand. ShowMedia hands Reward to the
 * helper as its callback, so the code set before that call decides what the player gets.
 */
using UnityEngine;
using ZplayYUMI;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ADSManager : MonoBehaviour
{
    private int rewardNum;
    public GameManager _gameManager;
    private int interstitialCount;

    public void Ready()
    {
        ZplayYUMIHelper.Instance.ShowBannel();
    }

    public void RewardNumSet(int num)
    {
        rewardNum = num;
    }

    public void Reward()
    {
        // Codes 0 to 4 each pick one reward; any other value grants nothing.
        if (rewardNum == 0)
        {
            _gameManager.BuyCoin(20);
            _gameManager.RewardStar(0);
        }
        else if (rewardNum == 1)
        {
            _gameManager.BuyCoin(20);
            _gameManager.RewardStar(1);
        }
        else if (rewardNum == 2)
        {
            _gameManager.BuyCoin(20);
            _gameManager.gameOverRewardStarbox[0].SetActive(false);
            _gameManager.gameOverRewardStarbox[1].SetActive(false);
            _gameManager.startGameCount = 0;
            ObscuredPrefs.SetInt("START_GAME_COUNT", 0);
        }
        else if (rewardNum == 3)
        {
            _gameManager.reviveButton.onClick.Invoke();
        }
        else if (rewardNum == 4)
        {
            _gameManager.CoinUp(20);
        }
    }

    public void InterstitialCountShow()
    {
        interstitialCount++;
        // An interstitial shows on every third call: counts 3, 6 and 9 show one, and the other
        // counts do nothing.
        if (interstitialCount % 3 == 0)
        {
            InterstitialShow();
        }
    }

    public void InterstitialShow()
    {
        ZplayYUMIHelper.Instance.ShowInterstitial();
    }

    public void ShowMedia()
    {
        ZplayYUMIHelper.Instance.ShowMedia(Reward);
    }
}

/*
 * Drives a HUD button that either starts a moving ball item right away, once the PlayerPrefs flag
 * HaveBuyHitBall is set, or first offers to unlock it through a rewarded video ad. While the move
 * runs, MoveStart hides the HUD and the Buttons array and shows two progress bars. SetProgress,
 * SetRewardProgress, HideProgress and MoveItemEnd are public and left to callers. ShowRewardEffect
 * picks a 10 or 20 coin reward from the final value. The reward panel then pays it out either
 * doubled after another video in WatchTvForReward or plain in Cancel.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class CanShowReaction : MonoBehaviour
{
    public GameObject Button;
    public GameObject ButtonPoint;

    public GameObject UpgradeLight;

    public GameObject[] Buttons;

    public GameObject Progress;
    public UITexture ProgressTex;

    public GameObject PanelProgress;
    public UISprite RewardProgress;
    public GameObject SmallGray;
    public GameObject BigGray;

    public GameObject PanelEffect;
    public GameObject PanelReward;
    public UILabel CoinNumber;

    public AudioClip RewardAudio;

    public int GiveCoinNumber = 20;

    private void OnEnable()
    {
        // There are three cases. If the item is unlocked, the button shows with no marker. If it
        // is locked but HaveBuyBall is set, the button shows, and ButtonPoint marks it only while
        // a rewarded video is ready. If neither flag is set, the button is hidden.
        if (PlayerPrefs.GetInt("HaveBuyHitBall", 0) == 0)
        {
            if (PlayerPrefs.GetInt("HaveBuyBall", 0) == 0)
            {
                Button.SetActive(false);
            }
            else
            {
                if (Advertisement.IsReady("rewardedVideo"))
                {
                    ButtonPoint.SetActive(true);
                }
                else
                {
                    ButtonPoint.SetActive(false);
                }
                Button.SetActive(true);
            }
        }
        else
        {
            ButtonPoint.SetActive(false);
            Button.SetActive(true);
        }
        // Any unlock highlight still on is cleared each time the object is enabled.
        if (UpgradeLight.activeSelf)
        {
            UpgradeLight.SetActive(false);
        }
    }

    public void ClickButton()
    {
        // Once the item is unlocked, a click starts the move unless one is already running or
        // MoveItemRabbitBall reports it cannot move.
        if (PlayerPrefs.GetInt("HaveBuyHitBall", 0) != 0)
        {
            if (MoveItemRabbitBall.Instance.IsMove)
            {
                return;
            }
            if (!MoveItemRabbitBall.Instance.IsCanMove())
            {
                return;
            }
            MoveStart();
            MoveItemRabbitBall.Instance.StartMove();
            return;
        }
        else
        {
            // While the item is locked, a ready video takes the click and the move does not start.
            // Only a finished view saves the unlock flag.
            if (Advertisement.IsReady("rewardedVideo"))
            {
                Advertisement.Show("rewardedVideo", new ShowOptions
                {
                    resultCallback = (ShowResult result) =>
                    {
                        if (result == ShowResult.Finished)
                        {
                            PlayerPrefs.SetInt("HaveBuyHitBall", 1);
                            // The flag is saved either way, but the marker change and the
                            // three-second highlight happen only when UIOutDoor.instance exists.
                            if (UIOutDoor.instance != null)
                            {
                                ButtonPoint.SetActive(false);
                                UpgradeLight.SetActive(true);
                                Invoke("HideLight", 3f);
                            }
                        }
                    }
                });
                return;
            }
            // With no video ready, the locked button still starts the move, so a missing ad never
            // blocks play.
            if (MoveItemRabbitBall.Instance.IsMove)
            {
                return;
            }
            if (!MoveItemRabbitBall.Instance.IsCanMove())
            {
                return;
            }
            MoveStart();
            MoveItemRabbitBall.Instance.StartMove();
        }
    }

    void HideLight()
    {
        UpgradeLight.SetActive(false);
    }

    public void SetProgress(float value)
    {
        ProgressTex.fillAmount = value;
    }

    public void HideProgress()
    {
        Progress.SetActive(false);
        PanelProgress.SetActive(false);
        ProgressTex.fillAmount = 0;
    }

    /// <summary>
    /// The movement bar starts full at 1, while ShowRewardProgress starts the reward bar empty at 0
    /// with both gray covers on.
    /// </summary>
    void MoveStart()
    {
        UIHUD.instance._Hide();
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].SetActive(false);
        }
        PanelProgress.SetActive(true);
        Progress.SetActive(true);
        ProgressTex.fillAmount = 1;
        ShowRewardProgress();
    }

    public void MoveItemEnd()
    {
        UIHUD.instance._Show();
        // Index 6 is skipped in the Christmas state and index 8 outside it. Every other entry is
        // re-enabled.
        for (int i = 0; i < Buttons.Length; i++)
        {
            if (PlayerPrefsKey.IsInChristmas == true && i == 6)
                continue;
            if (PlayerPrefsKey.IsInChristmas != true && i == 8)
                continue;
            Buttons[i].SetActive(true);
        }
    }

    public void ShowRewardProgress()
    {
        RewardProgress.fillAmount = 0;
        SmallGray.SetActive(true);
        BigGray.SetActive(true);
    }

    /// <summary>
    /// The thresholds match ShowRewardEffect: 0.4 removes the small gray cover and 0.9 removes the
    /// big one. For example, 0.5 clears only SmallGray.
    /// </summary>
    public void SetRewardProgress(float value)
    {
        RewardProgress.fillAmount = value;
        if (value >= 0.4f && SmallGray.activeSelf)
        {
            SmallGray.SetActive(false);
        }
        if (value >= 0.9f && BigGray.activeSelf)
        {
            BigGray.SetActive(false);
        }
    }

    /// <summary>
    /// Below 0.4 nothing is shown and GiveCoinNumber keeps its last value. A value from 0.4 up to
    /// below 0.9 gives 10, 0.9 or more gives 20, and the reward panel replaces the effect five
    /// seconds later.
    /// </summary>
    public void ShowRewardEffect(float value, PlayerAniController playerSet)
    {
        if (value >= 0.4f)
        {
            playerSet.PlayAudio(RewardAudio, false, true);
            PanelEffect.SetActive(true);
            Invoke("ShowEndPanel", 5f);
            if (value >= 0.9f)
            {
                GiveCoinNumber = 20;
                CoinNumber.text = "+ 20";
            }
            else
            {
                GiveCoinNumber = 10;
                CoinNumber.text = "+ 10";
            }
        }
    }

    void ShowEndPanel()
    {
        PanelEffect.SetActive(false);
        PanelReward.SetActive(true);
    }

    /// <summary>
    /// Nothing happens when no video is ready. A finished view pays double, for example 20 becomes
    /// 40. GiveCoinNumber itself is doubled, so ShowRewardEffect sets it again before the next
    /// reward.
    /// </summary>
    public void WatchTvForReward()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            Advertisement.Show("rewardedVideo", new ShowOptions
            {
                resultCallback = (ShowResult result) =>
                {
                    if (result == ShowResult.Finished)
                    {
                        GiveCoinNumber *= 2;
                        PlayerPrefsKey.AddGameCoins(GiveCoinNumber);
                        PanelReward.SetActive(false);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Pays the undoubled amount and closes both panels.
    /// </summary>
    public void Cancel()
    {
        PlayerPrefsKey.AddGameCoins(GiveCoinNumber);
        PanelEffect.SetActive(false);
        PanelReward.SetActive(false);
    }
}

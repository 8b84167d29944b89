/*
 * Controls a passive-reward popup with a collect button and a double-collect button backed by a
 * rewarded video. The double button is switched by MoPubManager video events and, on enable, by
 * VoodooSauce availability. Show can reveal both buttons after a delay. A collect click raises
 * OnCollectClickBtn after requesting an interstitial, and a double click raises
 * OnDoubleCollectClickBtn only once the video completes. The reward label can count up from zero
 * while a looping scale pulse plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PassiveGenerationUI : MonoBehaviour
{
    public Text RewardText;
    public Text HeaderText;
    public Button CollectBtn;
    public Button DoubleCollectBtn;

    [SerializeField] LocalizedString unavailableString;
    [SerializeField] LocalizedString doubleCollectString;

    private static float AnimationDuration = 2.5f;
    /// <summary>
    /// Seconds that Show waits before revealing the buttons.
    /// </summary>
    private static float ButtonsDisplayDelay = 3f;
    private string defaultHeaderText;
    private Coroutine rewardCoroutine;
    private Sequence rewardSequence;

    public event Action OnCollectClickBtn;
    public event Action OnDoubleCollectClickBtn;

    private void Awake()
    {
        CollectBtn.onClick.AddListener(CollectBtnClick);
        defaultHeaderText = HeaderText.text;
    }

    void Start()
    {
        // A loaded video enables the double button; a closed, expired or failed one disables it.
        MoPubManager.OnRewardedVideoLoadedEvent += (string s) => { EnableDoubleBtn(); };
        MoPubManager.OnRewardedVideoClosedEvent += (string s) => { DisableDoubleBtn(); };
        MoPubManager.OnRewardedVideoExpiredEvent += (string s) => { DisableDoubleBtn(); };
        MoPubManager.OnRewardedVideoFailedToPlayEvent += (s, a) => { DisableDoubleBtn(); };
    }

    public void SetHeader(string text)
    {
        HeaderText.text = text;
    }

    public void ResetHeader()
    {
        HeaderText.text = defaultHeaderText;
    }

    private void DisableDoubleBtn()
    {
        if (DoubleCollectBtn == null)
            return;

        // Removing the listener as well as making the button non-interactable stops a disabled
        // button from starting the video.
        DoubleCollectBtn.onClick.RemoveListener(DoubleCollectBtnClick);
        DoubleCollectBtn.interactable = false;
        DoubleCollectBtn.GetComponentInChildren<Text>(true).text = unavailableString.GetTranslatedItem();
    }

    private void EnableDoubleBtn()
    {
        if (DoubleCollectBtn == null)
            return;

        // Removed first: a loaded video and OnEnable can both enable it with no disable between.
        DoubleCollectBtn.onClick.RemoveListener(DoubleCollectBtnClick);
        DoubleCollectBtn.onClick.AddListener(DoubleCollectBtnClick);
        DoubleCollectBtn.interactable = true;
        DoubleCollectBtn.GetComponentInChildren<Text>(true).text = doubleCollectString.GetTranslatedItem();
    }

    void OnEnable()
    {
        // OnDisable always leaves the button disabled, so its state is rebuilt from current video
        // availability each time the popup is enabled.
        if (VoodooSauce.IsRewardedVideoAvailable())
            EnableDoubleBtn();
        else
            DisableDoubleBtn();
    }

    void OnDisable()
    {
        DisableDoubleBtn();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool IsDisplayed()
    {
        // activeSelf reflects only this object's own flag, not whether a parent is inactive.
        return gameObject.activeSelf;
    }

    public void HideButtons()
    {
        CollectBtn.gameObject.SetActive(false);
        if (DoubleCollectBtn != null)
            DoubleCollectBtn.gameObject.SetActive(false);
    }

    public void Show(bool displayButtons)
    {
        this.gameObject.SetActive(true);
        CollectBtn.gameObject.SetActive(false);
        DoubleCollectBtn.gameObject.SetActive(false);
        if (displayButtons)
        {
            // Invoke finds the method by name, so renaming ShowButtons would stop the delayed
            // reveal without any error.
            Invoke("ShowButtons", ButtonsDisplayDelay);
        }
    }

    private void ShowButtons()
    {
        CollectBtn.gameObject.SetActive(true);
        DoubleCollectBtn.gameObject.SetActive(true);
    }

    public void CollectBtnClick()
    {

        // An interstitial is requested before OnCollectClickBtn is raised.
        VoodooSauce.ShowInterstitial(null);
        if (OnCollectClickBtn!=null)
        {
            OnCollectClickBtn();
        }
    }

    public void DoubleCollectBtnClick()
    {
        // Without a subscriber no video is shown; with one, the event fires only if the video's
        // callback reports completion.
        if (OnDoubleCollectClickBtn != null)
        {
            VoodooSauce.ShowRewardedVideo((complete) => {
                if (complete)
                {
                    OnDoubleCollectClickBtn();
                }
                });
        }
    }

    public void SetRewardText(string text)
    {
        RewardText.text = text;
    }

    public void SetRewardTextWithAnim(double reward)
    {
        if (AnimationDuration <= 0)
        {
            RewardText.text = reward.ToShortString();
        }
        else
        {
            // Stopping the old coroutine lets a new reward restart the count from zero, so two
            // counts never write to the label at once.
            if (rewardCoroutine != null)
                StopCoroutine(rewardCoroutine);
            rewardCoroutine = StartCoroutine(RewardAnim(reward, AnimationDuration));
        }
    }

    IEnumerator RewardAnim(double reward, float duration)
    {
        float timer = 0f;

        //Animate the text
        rewardSequence.Kill(true);
        // Kill(true) completes the old pulse before killing it, and DOKill stops other tweens on
        // the label, so the new loop starts from a clean scale.
        RewardText.transform.DOKill();
        rewardSequence = DOTween.Sequence();
        rewardSequence.Append(RewardText.transform.DOScale(Vector3.one * 1.2f, 0.33f).SetEase(Ease.Linear));
        rewardSequence.Append(RewardText.transform.DOScale(Vector3.one, 0.33f).SetEase(Ease.Linear));
        // A loop count of -1 repeats forever, so the pulse ends only when it is killed after the
        // count or by the next run.
        rewardSequence.SetLoops(-1);

        while (timer < duration)
        {
            timer += Time.deltaTime;
            // Example: with a reward of 1000 and a duration of 2.5, the label shows 500 after 1.25
            // s. The last pass clamps to 1 and shows the full 1000.
            float percent = Mathf.Clamp01(timer / duration);

            RewardText.text = (percent * reward).ToShortString();

            yield return null;
        }

        rewardSequence.Kill(true);
        // Settles the label at normal scale over 0.1 s.
        RewardText.transform.DOScale(Vector3.one, 0.1f).SetEase(Ease.Linear);
        rewardCoroutine = null;
    }
}

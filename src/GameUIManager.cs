/*
 * Drives the top-bar HUD. A static Instance lets other code push score, temporary score, reward,
 * level and progress values, and each setter passes the value to every element of the matching
 * serialized array. At start all bar variants are hidden and one is shown: the collect bar when
 * ScoreManager.UseTempScore is set, otherwise the plain bar. Score changes punch the text's scale
 * and progress changes tween the fill amount, both through DOTween.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class GameUIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no duplicate check, so the last instance to wake is the one kept.
    /// </summary>
    public static GameUIManager Instance;

    [SerializeField] GameObject topBar;
    [SerializeField] GameObject topBarCollect;

    [SerializeField] GameObject topBarIphoneX;
    [SerializeField] GameObject topBarCollectIphoneX;

    [SerializeField] Text[] ScoreText;
    [SerializeField] Text[] TempScoreText;
    [SerializeField] Text[] RewardText;
    [SerializeField] Text[] LevelText;
    [SerializeField] Image[] ProgressBar;
    [SerializeField] Button[] CollectButton;

    [SerializeField] LocalizedString lvlString;

    void Awake()
    {
        Instance = this;
        // Clears every reward label before the first frame.
        SetRewardText(string.Empty);
    }

    void Start()
    {
        topBar.SetActive(false);
        topBarCollect.SetActive(false);

        topBarIphoneX.SetActive(false);
        topBarCollectIphoneX.SetActive(false);

        SetupHeader();

    }

    private void SetupHeaderIphoneX()
    {
        if (ScoreManager.UseTempScore)
        {
            topBarCollectIphoneX.SetActive(true);
        }
        else
        {
            topBarIphoneX.SetActive(true);
        }
    }


    private void SetupHeader()
    {
        if (ScoreManager.UseTempScore)
        {
            topBarCollect.SetActive(true);
        }
        else
        {
            topBar.SetActive(true);
        }
    }

    public void SetScoreText(string text)
    {
        foreach (Text ScoreTxt in ScoreText)
            SetScoreTextText(ScoreTxt, text);
    }

    private void SetScoreTextText(Text txt, string text)
    {
        if (txt == null)
        {
            return;
        }
        // Skipping unchanged text stops repeated calls with the same score from replaying the
        // punch.
        if (txt.text != text)
        {
            txt.text = text;
            // Finishing the running tween first snaps the scale back to rest, so a new punch never
            // starts from a half-scaled transform.
            txt.transform.DOComplete();
            txt.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 8, 1f);
        }
    }

    public void SetCollectButton(bool value)
    {
        foreach (Button btn in this.CollectButton)
            btn.interactable = value;
    }

    public void SetTempScoreText(string text)
    {
        foreach (Text ScoreTxt in TempScoreText)
        {
            if (ScoreTxt.text != text)
            {
                ScoreTxt.text = text;
            }            
        }
    }

    public void SetRewardText(string text)
    {
        foreach (Text RewardTxt in RewardText)
            RewardTxt.text = text;
    }

    public void SetLevelText(string level)
    {
        foreach (Text LvlText in LevelText)
        {
            // The translated template takes the level as {0}, and the template is rebuilt for each
            // label.
            string lvlTranslatedString = string.Format(lvlString.GetTranslatedItem(), level);
            LvlText.text = lvlTranslatedString;
        }
    }

    public void SetProgress(float percent)
    {
        foreach (Image img in ProgressBar)
            SetProgressImg(img, percent);
    }

    private void SetProgressImg(Image img, float percent)
    {
        if (img != null)
        {
            // Killing the previous fill tween lets the newest percent take over, so two tweens
            // never drive fillAmount at once.
            img.DOKill();
            // Near-empty targets tween more slowly: a target of 0 takes 0.4 s, while 0.5 takes 0.2
            // s.
            if (percent <= 0.01f)
            {
                img.DOFillAmount(percent, 0.4f);
            }
            else
            {
                img.DOFillAmount(percent, 0.2f);
            }
        }
    }

}

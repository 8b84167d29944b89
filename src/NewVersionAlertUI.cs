/*
 * Shows a reward popup whose OK button hides the popup and then adds the stored reward to the
 * score, in the order the listeners are added in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class NewVersionAlertUI : MonoBehaviour {

    public static NewVersionAlertUI Instance;

    [SerializeField] Button okButton;
    [SerializeField] Text scoreText;
    [SerializeField] CanvasGroup canvasGroup;

    private double reward;

    public void Awake()
    {
        Instance = this;
        Hide();
        okButton.onClick.AddListener(Hide);
        okButton.onClick.AddListener(GiveReward);
    }

    private void GiveReward()
    {
        ScoreManager.Instance.IncrementScore(reward);
    }

    public void Display(double score)
    {
        // Stored so GiveReward adds the same amount that is shown. During the 1-second fade the
        // panel is visible but ignores clicks until Display() enables them.
        reward = score;
        scoreText.text = reward.ToShortString();
        //Display after 1 sec
        canvasGroup.DOFade(1, 1).OnComplete(delegate ()
        {
            Display();
        });
    }

    public void Display()
    {
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    public void Hide()
    {
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }
}

/*
 * Drives two UI components with no scene loaded. Each test builds its objects inside Engine.Build
 * and wires their private fields with Set. It then advances time with Step and checks what a
 * player would see. The collect button must stay non-interactable while the score text reads "0"
 * and come back once it does not. A three-star rating must show the bad-note objects instead of
 * opening a link, and then the notice fades away.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class EngineTests : EngineTest
{
    [Fact]
    public void CollectButtonRestsWhileTheScoreReadsZero()
    {
        CollectButton collect = null;
        Button button = null;
        Text score = null;
        Engine.Build(() =>
        {
            collect = New<CollectButton>();
            Set(collect, "button", button = New<Button>());
            Set(collect, "scoreText", score = New<Text>());
        });
        // The score is set after Build, so the seven stepped seconds run with "0" showing and the
        // button must still be resting when they end.
        score.text = "0";
        collect.Disable();
        Step(7f);
        Assert.False(button.interactable);
        score.text = "3";
        Step(0.6f);
        Assert.True(button.interactable);
    }

    [Fact]
    public void RatingStarThreeShowsTheNoticeAndOpensNoStore()
    {
        NotationManager rating = null;
        Button[] stars = null;
        GameObject good = null, bad = null;
        Engine.Build(() =>
        {
            rating = New<NotationManager>();
            rating.gameObject.AddComponent<CanvasGroup>();
            stars = Enumerable.Range(0, 5).Select(_ => New<Button>("Star")).ToArray();
            foreach (Button star in stars)
            {
                NoteStar note = star.gameObject.AddComponent<NoteStar>();
                Set(note, "button", star);
                Set(note, "image", star.gameObject.AddComponent<Image>());
            }
            Set(rating, "isEnabled", true);
            Set(rating, "noteStars", stars.Select(s => s.GetComponent<NoteStar>()).ToArray());
            Set(rating, "noteObjects", new[] { good = new GameObject("Good") });
            Set(rating, "badNoteObjects", new[] { bad = new GameObject("Bad") });
        });
        CanvasGroup group = rating.GetComponent<CanvasGroup>();
        Step(0.1f);
        NotationManager.DisplayMenu();
        // Cleared so the null check below proves the third star opened no link, rather than
        // relying on whatever an earlier test left there.
        Application.lastURL = null;
        stars[2].onClick.Invoke();
        Step(1.1f);
        Assert.Null(Application.lastURL);
        Assert.True(bad.activeSelf && !good.activeSelf);
        // 1.1 plus 1.7 seconds after the click the notice is still fully shown; 0.4 seconds later
        // it has faded to zero.
        Step(1.7f);
        Assert.Equal(1f, group.alpha);
        Step(0.4f);
        Assert.Equal(0f, group.alpha);
    }
}

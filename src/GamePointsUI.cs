/*
 * Keeps a level's points balance, trophy thresholds and star images up to date by polling static
 * delegates on GameLevel, any of which may be unset. TrophyData and StarData each refresh one UI
 * element. GamePointsUI starts a coroutine that runs for the component's lifetime. Every second
 * frame, once a level index of zero or more is reported, it rewrites the points text and calls
 * each trophy and star entry's update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

[System.Serializable]
public class TrophyData
{
    public Scrpts.Game_Level.TrophyType Type;
    public TMP_Text Text;

    public void UpdateText()
    {
        // A null delegate leaves the interpolation empty, so the label becomes a single space.
        Text.text = $" {Scrpts.Game_Level.GameLevel.GetPointsRequiredForTrophy?.Invoke(Type, 0)}";
    }
}

[System.Serializable]
public class StarData
{
    private const float CapturedFillAmount = 1.0f;

    /// <summary>
    /// Uncaptured stars are drawn at alpha 128/255, roughly half transparent. Captured stars are
    /// fully opaque.
    /// </summary>
    private const float NormalFillAmount = 128f / 255f;
    public Scrpts.UI.StarType Type;
    public Image starImage;
    public void UpdateImage()
    {
        // If no delegate is assigned, the result is false and the star is drawn as not captured.
        bool isCaptured = Scrpts.Game_Level.GameLevel.GetHittedStars?.Invoke().Contains(Type) ?? false;
        var color = starImage.color;
        color.a = isCaptured ? CapturedFillAmount : NormalFillAmount;
        starImage.color = color;
    }
}
public class GamePointsUI : MonoBehaviour
{
    [Header("UI Properties")]
    [SerializeField] TMP_Text pointsText;
    [SerializeField] TrophyData[] trophyDatas;
    [SerializeField]  StarData[] starDatas;
    private void Start()
    {
        StartCoroutine(OnUpdateText());
    }
    IEnumerator OnUpdateText()
    {
        while (true)
        {
            // With two waits per pass, the UI refreshes at most once every two frames.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();


            // This null check must come first because the index is read below with a direct Invoke
            // rather than a null-conditional call.
            if (Scrpts.Game_Level.GameLevel.GetLevelIndex !=null)
            {
                if (Scrpts.Game_Level.GameLevel.GetLevelIndex.Invoke() >= 0)
                {

                    pointsText.text = $" {Scrpts.Game_Level.GameLevel.GetPointsBalance?.Invoke(0)}";

                    foreach (var trophyData in trophyDatas)
                    {
                        trophyData.UpdateText();
                    }
                    foreach (var starData in starDatas)
                    {
                        starData.UpdateImage();
                    }

                }
            }

        }
    }
}

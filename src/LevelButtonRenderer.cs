/*
 * Shows and colors one numbered level button and routes its clicks. Every instance subscribes to
 * the static SelectButton and OnSelectButton delegates, so a click broadcasts its index to all
 * buttons. Only the matching button forwards it to its LevelButtonSystem and raises
 * OnSelectButton, and only if the level is unlocked or the scene is not the game scene. That event
 * recolors every button. The system reference arrives through LevelButtonSystem.OnInitRenderer and
 * is matched against the index set by Init.
 */
using Newtonsoft.Json.Linq;
using Scrpts;
using Scrpts.Game_Level;
using Scrpts.UI.Drag___Drop_System;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelButtonRenderer : MonoBehaviour
{
    public static event Action<int> OnSelectButton;
    public static Action<int> SelectButton;

    [SerializeField] LevelButtonSystem system;

    [SerializeField] TMP_Text buttonLevelTitleText;

    [Header("Debug (Readonly)")]
    [SerializeField] int indexID;

    [HideInInspector] readonly Color currentTextColor = Color.white;
    [HideInInspector] readonly Color completedTextColor = Color.green;
    [HideInInspector] readonly Color avaiableTextColor = Color.yellow;
    [HideInInspector] readonly Color lockedTextColor = Color.red;

    public static void OnSelectButton_Invoke()
    {
        // Repaints all buttons as if the player's last level had been selected.
        OnSelectButton?.Invoke(Player.Instance.Data.LastLevel);
    }

    private void Awake()
    {
        buttonLevelTitleText.color = lockedTextColor;
        OnSelectButton += UpdateButton;
        SelectButton += Select;
        LevelButtonSystem.OnInitRenderer += RegisterSystem;
    }

    private void OnDestroy()
    {
        LevelButtonSystem.OnInitRenderer -= RegisterSystem;
        SelectButton -= Select;
        OnSelectButton -= UpdateButton;
    }

    void RegisterSystem(int index, LevelButtonSystem newSystem)
    {
        // Every button hears each system's broadcast, and only the one whose index was set by Init
        // keeps the reference, so Init must run before the system's delayed broadcast.
        if (indexID == index)
        {
            system = newSystem;
        }
    }

    public void Init(int index)
    {
        indexID = index;

        int newIndex = index + 1;

        // Example: index 0 shows "1" and index 998 shows "999"; index 999 makes 1000 and shows
        // "000".
        buttonLevelTitleText.text = newIndex < 1000 ? newIndex.ToString() : "000";
    }

    public void ShowIndex()
    {
        SelectButton.Invoke(indexID);
    }

    void Select(int _indexID)
    {
        // Depende da scene:

        bool canPassWithoutBonusLevel = SceneManager.GetActiveScene().buildIndex != Scenes.GameSceneIndex;

        // Outside the game scene the unlock check is skipped, so any level can be selected there.
        if (!Player.Instance.Data.UnlockedLevels.Contains(_indexID) && !canPassWithoutBonusLevel)
        {
            return;
        }

        // The lock check tests the broadcast index, not this button's, so every button reaches the
        // same verdict before the index match.
        if (indexID != _indexID) return;

        system.ShowIndex(_indexID);

        OnSelectButton?.Invoke(_indexID);

    }

    void UpdateButton(int _indexID)
    {
        if (indexID == _indexID)
        {
            buttonLevelTitleText.color = currentTextColor;
            return;
        }

        // Non-selected buttons start red. In the game scene they stay red unless the level is
        // completed (green) or unlocked (yellow); completed is checked first, so a level in both
        // lists shows green.
        buttonLevelTitleText.color = lockedTextColor;

        bool isOutsideGameScene = SceneManager.GetActiveScene().buildIndex != Scenes.GameSceneIndex;

        // Se a scene for diferente da bonus level passar de fase
        if (isOutsideGameScene)
        {
            buttonLevelTitleText.color = avaiableTextColor;
            return;
        }

        // Pintar caso completed in Bonus Level scene
        if (Player.Instance.Data.CompletedLevels.Contains(indexID))
        {
            buttonLevelTitleText.color = completedTextColor;
            return;
        }

        // Pintar caso unlocked in Bonus Level scene
        if (Player.Instance.Data.UnlockedLevels.Contains(indexID))
        {
            buttonLevelTitleText.color = avaiableTextColor;
            return;
        }
    }
}

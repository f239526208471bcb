/*
 * Shows a paged tutorial for each level. The level index from GameLevel.GetLevelIndex picks a
 * TutorialData, and opening, arrow input and escape move its currentPageIndex. Moving past the
 * last page, or escaping, sets the index to the page count as a finished mark. Because of that,
 * reopening with NextPage(0) closes the tutorial again straight away.
 */
using System;
using Scrpts.Game_Level;
using UnityEngine;
using UnityEngine.UI;

namespace Scrpts
{
    public class TutorialPages : MonoBehaviour
    {
        public static Action OpenTutorial;

        [SerializeField] private Image tutorialContainer;
        [SerializeField] private TutorialData[] TutorialDatas;

        private void Awake()
        {
            OpenTutorial += OnOpenTutorial;
            InputManager.OnEscape += EscapeTutorial;
            InputManager.OnArrows += NextPageInputHandler;
        }

        private void OnDestroy()
        {
            InputManager.OnArrows -= NextPageInputHandler;
            InputManager.OnEscape -= EscapeTutorial;
            OpenTutorial -= OnOpenTutorial;
        }

        private void OnOpenTutorial()
        {
            tutorialContainer.gameObject.SetActive(true);
            // A zero step redraws the current page without moving.
            NextPage(0);
        }

        private void NextPageInputHandler(Vector2 input)
        {
            // A closed tutorial ignores the arrows, so its page index stays at the finished mark.
            if (!tutorialContainer.gameObject.activeSelf)
                return;

            int direction = 0;
            
            // Only the sign of x counts, so purely vertical input gives 0 and redraws the page.
            if (input.x > 0)
                direction = 1;
            else if (input.x < 0)
                direction = -1;

            NextPage(direction);
        }
        
        public void NextPage(int direction)
        {
            int index = GameLevel.GetLevelIndex.Invoke();
            if(index < 0 || index >= TutorialDatas.Length)
                return;
            
            // Pressing left on the first page does nothing.
            if(TutorialDatas[index].currentPageIndex + direction < 0)
                return;

            TutorialDatas[index].currentPageIndex += direction;
            
            // With three sprites on page 2, a right arrow makes the index 3, which closes the
            // tutorial.
            if(TutorialDatas[index].currentPageIndex >= TutorialDatas[index].tutorialSprites.Length)
            {
                EscapeTutorial();
                return;
            }

            Sprite sprite = TutorialDatas[index].tutorialSprites[TutorialDatas[index].currentPageIndex];
            UpdateUI(sprite, tutorialContainer);
        }

        private void UpdateUI(Sprite sprite, Image container)
        {
            container.sprite = sprite;
        }
        
        public void EscapeTutorial()
        {
            int index = GameLevel.GetLevelIndex.Invoke();
            if(index < 0 || index >= TutorialDatas.Length)
                return;
            
            TutorialDatas[index].currentPageIndex = TutorialDatas[index].tutorialSprites.Length;
            
            tutorialContainer.gameObject.SetActive(false);
        }
    }
    
    [Serializable]
    public class TutorialData
    {
        public Sprite[] tutorialSprites;
        /// <summary>
        /// Kept on each TutorialData between openings.
        /// </summary>
        [HideInInspector] public int currentPageIndex;
    }
}

/*
 * Holds the player's chosen sprite for four categories and pushes it to listeners such as
 * ImageExtension. Awake spawns one tile button for each available sprite in each category's
 * container. Clicking a tile records its index in actualImagesData and highlights it. Start clicks
 * the saved tiles to restore the highlight. From then on, and again after each scene load, a
 * coroutine broadcasts the four chosen sprites every second through static events. A single
 * instance survives scene loads, and later copies destroy themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Scrpts
{
    public class SpriteSettings : MonoBehaviour
    {
        public static SpriteSettings Instance;
        
        public static event Action<Sprite> OnLoadGameFields;
        public static event Action<Sprite> OnLoadGameBackground;
        public static event Action<Sprite> OnLoadMenuBackground;
        public static event Action<Sprite> OnLoadGameGridBackground;
        
        [SerializeField] private GameObject buttonTilePrefab;
        
        [Space(8)]
        [SerializeField] private RectTransform gameFieldsTileContainer;
        [SerializeField] private RectTransform gameBackgroundTileContainer;
        [SerializeField] private RectTransform menuBackgroundTileContainer;
        [SerializeField] private RectTransform gameGridBackgroundTileContainer;
        
        [Space(18)]
        [SerializeField] private AllImagesData baseImagesData;
        [Space(18)]
        [SerializeField] private ImagesData actualImagesData;
        
        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            
            DontDestroyOnLoad(gameObject);
            
            // StartCoroutine runs SpawnButtonsTiles right away up to its only yield, so every tile
            // exists before Start looks them up.
            StartCoroutine(SpawnButtonsTiles());
            
            SceneManager.sceneLoaded += StartUpdatingImages;
        }
        
        private void Start()
        {
            // Invoking a tile's onClick runs its Select listener, so the saved index is written
            // back unchanged and its tile is highlighted.
            UpdateUI();
            StartUpdatingImages();
        }
        
        private void OnDestroy()
        {
            // Duplicates destroyed in Awake never subscribed, so only the kept instance unhooks
            // sceneLoaded.
            if (Instance.gameObject == gameObject)
            {
                SceneManager.sceneLoaded -= StartUpdatingImages;
                StopAllCoroutines();
            }
        }

        private void UpdateUI()
        {
            gameFieldsTileContainer.transform.GetChild(actualImagesData.GameFieldSpriteIndex).GetComponent<Button>().onClick.Invoke();
            gameBackgroundTileContainer.transform.GetChild(actualImagesData.GameBackgroundSpriteIndex).GetComponent<Button>().onClick.Invoke();
            menuBackgroundTileContainer.transform.GetChild(actualImagesData.MenuBackgroundSpriteIndex).GetComponent<Button>().onClick.Invoke();
            gameGridBackgroundTileContainer.transform.GetChild(actualImagesData.GameGridBackgroundSpriteIndex).GetComponent<Button>().onClick.Invoke();
        }
        
        private void StartUpdatingImages(Scene scene, LoadSceneMode mode)
        {
            StartUpdatingImages();
        }
        
        private void StartUpdatingImages()
        {
            // Stopping first keeps a single broadcast loop alive no matter how often scenes load.
            StopAllCoroutines();
            StartCoroutine(UpdateImages());
        }

        private IEnumerator UpdateImages()
        {
            // Runs until stopped and resends all four sprites each second, so objects that
            // subscribe later pick up the current choice within a second.
            while (true)
            {
                OnLoadGameFields?.Invoke(baseImagesData.GameFieldSprites[actualImagesData.GameFieldSpriteIndex]);
                OnLoadMenuBackground?.Invoke(baseImagesData.MenuBackgroundSprites[actualImagesData.MenuBackgroundSpriteIndex]);
                OnLoadGameBackground?.Invoke(baseImagesData.GameBackgroundSprites[actualImagesData.GameBackgroundSpriteIndex]);
                OnLoadGameGridBackground?.Invoke(baseImagesData.GameGridBackgroundSprites[actualImagesData.GameGridBackgroundSpriteIndex]);
                yield return new WaitForSeconds(1f);
            }
        }

        private IEnumerator SpawnButtonsTiles()
        {
            for (int i = 0; i < baseImagesData.GameFieldSprites.Length; i++)
            {
                GameObject buttonObject = Instantiate(buttonTilePrefab, gameFieldsTileContainer);
                AddListener(buttonObject, i, ImageType.Fields);
                // Child 1 of a tile shows the preview sprite, while the tile's own Image serves as
                // the selection highlight in UpdateSelectedTileUI.
                buttonObject.transform.GetChild(1).GetComponent<Image>().sprite = baseImagesData.GameFieldSprites[i];
            }

            for (int i = 0; i < baseImagesData.MenuBackgroundSprites.Length; i++)
            {
                GameObject buttonObject = Instantiate(buttonTilePrefab, menuBackgroundTileContainer);
                AddListener(buttonObject, i, ImageType.MenuBackground);
                buttonObject.transform.GetChild(1).GetComponent<Image>().sprite = baseImagesData.MenuBackgroundSprites[i];
            }

            for (int i = 0; i < baseImagesData.GameBackgroundSprites.Length; i++)
            {
                GameObject buttonObject = Instantiate(buttonTilePrefab, gameBackgroundTileContainer);
                AddListener(buttonObject, i, ImageType.GameBackground);
                buttonObject.transform.GetChild(1).GetComponent<Image>().sprite = baseImagesData.GameBackgroundSprites[i];
            }

            for (int i = 0; i < baseImagesData.GameGridBackgroundSprites.Length; i++)
            {
                GameObject buttonObject = Instantiate(buttonTilePrefab, gameGridBackgroundTileContainer);
                AddListener(buttonObject, i, ImageType.GameGridBackground);
                buttonObject.transform.GetChild(1).GetComponent<Image>().sprite = baseImagesData.GameGridBackgroundSprites[i];
            }

            yield return new WaitForEndOfFrame();
        }

        private void AddListener(GameObject buttonObject, int index, ImageType type)
        {
            // The lambda captures this loop's index and type, so each tile selects its own sprite.
            buttonObject.GetComponent<Button>().onClick.AddListener(() => { Select(type, index); });
        }

        private void Select(ImageType type, int index)
        {
            // Types without a case change no index and then return early in UpdateSelectedTileUI.
            switch (type)
            {
                case ImageType.Fields:
                    actualImagesData.GameFieldSpriteIndex = index;
                    break;
                case ImageType.MenuBackground:
                    actualImagesData.MenuBackgroundSpriteIndex = index;
                    break;
                case ImageType.GameBackground:
                    actualImagesData.GameBackgroundSpriteIndex = index;
                    break;
                case ImageType.GameGridBackground:
                    actualImagesData.GameGridBackgroundSpriteIndex = index;
                    break;
            }

            UpdateSelectedTileUI(type, index);
        }

        private void UpdateSelectedTileUI(ImageType type, int index)
        {
            Debug.Log("Update UI");
            RectTransform container;

            switch (type)
            {
                case ImageType.Fields:
                    container = gameFieldsTileContainer;
                    break;
                case ImageType.MenuBackground:
                    container = menuBackgroundTileContainer;
                    break;
                case ImageType.GameBackground:
                    container = gameBackgroundTileContainer;
                    break;
                case ImageType.GameGridBackground:
                    container = gameGridBackgroundTileContainer;
                    break;
                default:
                    return;
            }
            
            for (int i = 0; i < container.childCount; i++)
            {
                // Enables only the tile at index and turns off every other tile's highlight; an
                // index past the last tile turns them all off.
                container.transform.GetChild(i).GetComponent<Image>().enabled = (i == index);
            }
        }
    }
}

/*
 * Tracks a star's placement, its capture by a matching laser and hit reporting, publishing changes
 * through static events. Update reads the placement flags from the StarRenderer's item; pickup
 * removes the saved record and clears capture, and drop saves a record and announces itself after
 * the frame ends. A laser hit or stop hit is ignored unless its colour matches the star type. A
 * match sets or clears IsCaptured, and in the game scene it also reports the star type and cell to
 * GameLevel. FixedUpdate turns the capture state into visuals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Scrpts.Game_Level;
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Scrpts.UI
{
    public class StarSystem : MonoBehaviour
    {
        /// <summary>
        /// Start hit and stop hit take the laser's colour so the star can filter by it.
        /// </summary>
        public Action<Color> OnStartHit, OnStopHit;
        public Action OnPickUp, OnDropDown;
        public Action<Vector2> UpdatePosition;
        public StarRenderer StarRenderer;
        public StarType Type;

        /// <summary>
        /// Set only by a matching hit, and cleared by pickup or a matching stop hit.
        /// </summary>
        [SerializeField] private bool IsCaptured;
        public bool IsOnGrid;
        public bool IsOnInventory;
        public bool IsOnShop;

        public int PointsReward;
        public int PointsPriceValue;

        public static event Action<Vector2Int, Vector3, Vector3, StarType, int, int, bool, bool, bool, bool> SaveData;
        public static event Action<Vector2Int, bool, bool, bool> RemoveData;

        [SerializeField] private Vector2Int LastPosition;

        public static event Action<ObjectUIExtension> OnPickUpStar;
        public static event Action OnDropDownStar;
        public static void OnDropDownStar_Invoke() => OnDropDownStar?.Invoke();

        private void Awake()
        {
            UpdatePosition += OnUpdatePosition;

            OnPickUp += PickUpHandler;
            OnPickUp += RemoveStarData;

            OnDropDown += DropDownHandler;
            OnDropDown += SaveStarData;

            OnStopHit += OnStopHitStarHandler;
            OnStartHit += OnHitStarHandler;
        }
        
        private void OnDestroy()
        {
            OnStartHit -= OnHitStarHandler;
            OnStopHit -= OnStopHitStarHandler;
            
            OnDropDown -= SaveStarData;
            OnDropDown -= DropDownHandler;
            
            OnPickUp -= RemoveStarData;
            OnPickUp -= PickUpHandler;
            
            UpdatePosition -= OnUpdatePosition;
        }

        private void Update()
        {
            // Reads the item on the StarRenderer's GameObject rather than the parent;
            // ActuallyRowType changes only during a drag, so at pickup the flags still describe
            // the last drop.
            IsOnGrid = StarRenderer.TryGetComponent(out ObjectUIExtension objectUIExtension) && objectUIExtension.ActuallyRowType == Drag___Drop_System.Type.GameGrid;
            IsOnInventory = StarRenderer.TryGetComponent(out ObjectUIExtension objectUIExtension1) && objectUIExtension1.ActuallyRowType == Drag___Drop_System.Type.Backpack;
            IsOnShop = StarRenderer.TryGetComponent(out ObjectUIExtension objectUIExtension2) && objectUIExtension2.ActuallyRowType == Drag___Drop_System.Type.Shop;
        }

        private void FixedUpdate()
        {
            Color color = transform.parent.GetComponent<Image>().color;
            // The parent Image is made fully transparent while captured and opaque otherwise,
            // keeping its RGB; this is written every fixed step.
            color.a = IsCaptured ? 0 : 1;
            transform.parent.GetComponent<Image>().color = color;

            // Time.deltaTime inside FixedUpdate is the fixed step, so the star turns 50 degrees
            // per second; with a 0.02 s step that is 1 degree per call. Releasing snaps z back to
            // 0.
            float rotationSpeed = 50;
            
            if (IsCaptured)
                transform.eulerAngles += new Vector3(0, 0, Time.deltaTime * rotationSpeed);
            else
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
        }

        private void OnUpdatePosition(Vector2 position) => transform.position = position;
        
        private void DropDownHandler() => StartCoroutine(OnDropDownStarDelayed());

        private IEnumerator OnDropDownStarDelayed()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForFixedUpdate();
            
            OnDropDownStar?.Invoke();
        }

        private void PickUpHandler()
        {
            // Picking the star up always ends its capture, whatever laser was on it.
            IsCaptured = false;
            OnPickUpStar?.Invoke(transform.parent.GetComponent<ObjectUIExtension>());
        }

        private void OnHitStarHandler(Color laserColor)
        {
            if(!IsMatchingColors(Type, laserColor)) return;

            // Capture is set before the scene check, so the visual state changes in every scene
            // while only the game scene reports the hit.
            IsCaptured = true;
            
            if(SceneManager.GetActiveScene().buildIndex != Scenes.GameSceneIndex) return;
            
            Debug.Log("On Hit Star");
            
            Transform parent = transform.parent.parent;
            Vector2Int posXY_ = new Vector2Int(parent.GetSiblingIndex(), parent.parent.GetSiblingIndex());
            GameLevel.StartHitStar?.Invoke(Type);
            GameLevel.OnStartHitObject?.Invoke(posXY_);
            LevelButtonRenderer.OnSelectButton_Invoke();
        }
        
        private void OnStopHitStarHandler (Color laserColor)
        {
            // A stop hit from a beam of another colour is ignored, so it cannot release a star
            // captured by a matching beam.
            if(!IsMatchingColors(Type, laserColor)) return;
            
            IsCaptured = false;
            
            if(SceneManager.GetActiveScene().buildIndex != Scenes.GameSceneIndex) return;
            
            Debug.Log("On Stop Hit Star");

            Transform parent = transform.parent.parent;
            
            Vector2Int posXY_ = new Vector2Int(parent.GetSiblingIndex(), parent.parent.GetSiblingIndex());
            GameLevel.StopHitStar?.Invoke(Type);
            GameLevel.OnStopHitObject?.Invoke(posXY_);
            LevelButtonRenderer.OnSelectButton_Invoke();
        }

        
        private void SaveStarData()
        {
            if(!IsOnGrid && !IsOnInventory && !IsOnShop) return;
            
            Transform cell = transform.parent;
            Transform parent = cell.parent;
            
            // x is the cell's index in its row and y the row's index, as in the hit handlers.
            Vector2Int posXY_ = new Vector2Int(parent.GetSiblingIndex(), parent.parent.GetSiblingIndex()); //get cell index

            Vector3 position_ = cell.position; //get move position
            Vector3 angle_ = cell.rotation.eulerAngles; //get rotation

            bool editable_ = cell.GetComponent<ObjectUIExtension>().EditableObject;
            
            SaveData?.Invoke(posXY_, position_, angle_, Type, PointsReward, PointsPriceValue, editable_, IsOnGrid, IsOnInventory, IsOnShop);
            
            LastPosition = posXY_;
        }

        private void RemoveStarData()
        {
            if(!IsOnGrid && !IsOnInventory && !IsOnShop) return;
            
            // Removes by the cell from the last save, not the current one.
            RemoveData?.Invoke(LastPosition, IsOnGrid, IsOnInventory, IsOnShop);
        }

        private static bool IsMatchingColors(StarType starType, Color laserColor)
        {
            // Normal stars match any colour; each other type needs its corresponding Unity colour
            // constant. For example, a Red star hit by a yellow beam returns false, so neither
            // capture nor release happens. Any StarType not listed here never matches.
            if (starType == StarType.normal) return true;
            else if (starType == StarType.Red) return laserColor == Color.red;
            else if (starType == StarType.Yellow) return laserColor == Color.yellow;
            else if (starType == StarType.Blue) return laserColor == Color.blue;
            else if (starType == StarType.White) return laserColor == Color.white;
            else if (starType == StarType.Turqoise) return laserColor == Color.cyan;
            else if (starType == StarType.Pink) return laserColor == Color.magenta;
            else if (starType == StarType.Light_green) return laserColor == Color.green;
            else return false;
        }
    }
}

/*
 * Keeps a mirror's placement and laser-hit state and publishes them through static events. Its
 * public Action fields are the entry points others invoke, and Awake wires each to its handlers.
 * Update refreshes the grid, inventory and shop flags every frame from the parent item's
 * ActuallyRowType. Picking up removes the record saved at LastPosition, and dropping saves a new
 * one, then announces the drop after the frame ends. Hits reported in the game scene pass the
 * mirror's cell to GameLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Scrpts.Game_Level;
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Scrpts.UI
{
    public class MirrorSystem : MonoBehaviour
    {
        /// <summary>
        /// These are plain delegate fields rather than events, so any holder can invoke or reassign
        /// them.
        /// </summary>
        public Action OnPickUp, OnDropDown, OnStartHit, OnStopHit;
        public Action<Vector2> UpdatePosition;

        public bool IsOnGrid;
        public bool IsOnInventory;
        public bool IsOnShop;

        public int PointsReward;
        public int PointsPriceValue;

        /// <summary>
        /// Arguments: cell index, cell position, cell rotation in Euler angles, mirror type,
        /// reward, price, editable flag, then the grid, inventory and shop flags.
        /// </summary>
        public static event Action<Vector2Int, Vector3, Vector3, MirrorType, int, int, bool, bool, bool, bool> SaveData;
        public static event Action<Vector2Int, bool, bool, bool> RemoveData;

        [SerializeField] private Vector2Int LastPosition;

        public static event Action<ObjectUIExtension> OnPickUpMirror;
        public static event Action OnDropDownMirror;
        public static void OnDropDownMirror_Invoke() => OnDropDownMirror?.Invoke();

        public MirrorType MirrorType;

        private void Awake()
        {
            // Both run on drop; the save happens at once while the handler only starts a
            // coroutine, so SaveData listeners run before OnDropDownMirror.
            OnDropDown += DropDownHandler;
            OnDropDown += SaveMirrorData;

            OnPickUp += PickUpHandler;
            OnPickUp += RemoveMirrorData;

            UpdatePosition += OnUpdatePosition;

            OnStopHit += OnStopHitMirrorHandler;
            OnStartHit += OnStartHitMirrorHandler;
        }

        private void OnDestroy()
        {
            OnStartHit -= OnStartHitMirrorHandler;
            OnStopHit -= OnStopHitMirrorHandler;
            
            UpdatePosition -= OnUpdatePosition;
            
            OnPickUp -= RemoveMirrorData;
            OnPickUp -= PickUpHandler;

            OnDropDown -= SaveMirrorData;
            OnDropDown -= DropDownHandler;
        }

        private void Update()
        {
            // ActuallyRowType changes only during a drag, so at pickup these flags still describe
            // where the mirror was last dropped; a missing parent item or a None type clears all
            // three.
            IsOnGrid = transform.parent.TryGetComponent(out ObjectUIExtension objectUIExtension) && objectUIExtension.ActuallyRowType == Drag___Drop_System.Type.GameGrid;
            IsOnInventory = transform.parent.TryGetComponent(out ObjectUIExtension objectUIExtension1) && objectUIExtension1.ActuallyRowType == Drag___Drop_System.Type.Backpack;
            IsOnShop = transform.parent.TryGetComponent(out ObjectUIExtension objectUIExtension2) && objectUIExtension2.ActuallyRowType == Drag___Drop_System.Type.Shop;
        }

        private void OnUpdatePosition(Vector2 position) => transform.position = position;

        private void DropDownHandler() => StartCoroutine(OnDropDownMirrorDelayed());

        private IEnumerator OnDropDownMirrorDelayed()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForFixedUpdate();
            
            OnDropDownMirror?.Invoke();
        }


        private void PickUpHandler() => OnPickUpMirror?.Invoke(transform.parent.GetComponent<ObjectUIExtension>());
        

        private void OnStartHitMirrorHandler()
        {
            if(SceneManager.GetActiveScene().buildIndex != Scenes.GameSceneIndex) return;
            
            Debug.Log("On Hit Mirror");
            
            // The parent is the item, its parent the cell, and the cell's parent the row: x is the
            // cell's index in its row and y the row's index, so the third cell of the fifth row
            // gives (2, 4).
            Transform parent = transform.parent.parent;
            Vector2Int posXY_ = new Vector2Int(parent.GetSiblingIndex(), parent.parent.GetSiblingIndex());
            GameLevel.OnStartHitObject?.Invoke(posXY_);
            LevelButtonRenderer.OnSelectButton_Invoke();
        }
        
        private void OnStopHitMirrorHandler()
        {
            if(SceneManager.GetActiveScene().buildIndex != Scenes.GameSceneIndex) return;
            
            Debug.Log("On Stop Hit Mirror");

            Transform parent = transform.parent.parent;
            
            Vector2Int posXY_ = new Vector2Int(parent.GetSiblingIndex(), parent.parent.GetSiblingIndex());
            GameLevel.OnStopHitObject?.Invoke(posXY_);
            LevelButtonRenderer.OnSelectButton_Invoke();
        }


        private void SaveMirrorData()
        {
            // A mirror on no panel type is neither saved nor removed.
            if(!IsOnGrid && !IsOnInventory && !IsOnShop) return;
            
            Transform mirrorCell = transform.parent;
            Transform parent = mirrorCell.parent;
            
            Vector2Int posXY_ = new Vector2Int(parent.GetSiblingIndex(), parent.parent.GetSiblingIndex()); //get cell index

            Vector3 position_ = mirrorCell.position; //get move position

            Vector3 angle_ = mirrorCell.rotation.eulerAngles; //get rotation

            bool editable_ = mirrorCell.GetComponent<ObjectUIExtension>().EditableObject;

            SaveData?.Invoke(posXY_, position_, angle_, MirrorType, PointsReward, PointsPriceValue, editable_, IsOnGrid, IsOnInventory, IsOnShop);
            
            LastPosition = posXY_;
        }

        private void RemoveMirrorData()
        {
            if(!IsOnGrid && !IsOnInventory && !IsOnShop) return;
            
            // Removes by the cell stored at the last save, not the current one.
            RemoveData?.Invoke(LastPosition, IsOnGrid, IsOnInventory, IsOnShop);
        }
    }
}

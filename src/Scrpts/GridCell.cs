/*
 * Handles one cell of the grid, located by its place among siblings: x is its index in its row,
 * and y is the row's index under its parent. Every cell subscribes to the static UpdateUI event.
 * Selecting a cell broadcasts its position with true, and pressing an allowed cell broadcasts
 * false. Each listener then shows its first child's Image only when it is the named cell and the
 * flag is true. NotAllowed cells ignore both and draw a gizmo fan in the editor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scrpts
{
    public class GridCell : MonoBehaviour
    {
        public Action SelectCell;
        
        [SerializeField] private Transform _tranform;
        [SerializeField] private CellType type;
        
        public delegate void UpdateUIDelegate(Vector2Int position, bool hasItem);
        public static event UpdateUIDelegate UpdateUI;

        private void Awake()
        {
            _tranform = transform;
            
            SelectCell += OnSelectCell;
            UpdateUI += UpdateCellUI;
        }

        private void OnDestroy()
        {
            UpdateUI -= UpdateCellUI;
            SelectCell -= OnSelectCell;
        }

        public void UpdateGridCell()
        {
        }
        
        private void OnSelectCell()
        {
            var position = new Vector2Int(transform.GetSiblingIndex(), transform.parent.GetSiblingIndex());
            UpdateUI?.Invoke(position, true);
        }


        private void UpdateCellUI(Vector2Int position, bool cellHasObject)
        {
            if (type == CellType.NotAllowed)
                return;

            bool isActive = (transform.GetSiblingIndex() == position.x
                             && transform.parent.GetSiblingIndex() == position.y);
            if (transform.childCount > 0 
                && transform.GetChild(0).TryGetComponent(out Image image))
                image.enabled = isActive && cellHasObject;
        }

        public void OnPointerDownHandler()
        {
            if (type == CellType.NotAllowed)
                return;
            
            var position = new Vector2Int(transform.GetSiblingIndex(), transform.parent.GetSiblingIndex());
            // Sending false clears the image on every listening cell, including this one.
            UpdateUI?.Invoke(position, false);
        }

        void OnDrawGizmos()
        {
            if (type != CellType.NotAllowed)
                return;

            var angles = new List<float>();
            
            angles.Add(0);
            for (int i = 0; i < 4; i++)
            {

                float step;

                var sameStepCount = 0;
                // Steps come in pairs of 13.3 and 9.2 degrees, and even passes start with the long
                // step. Each pass of eight adds 4 × 13.3 + 4 × 9.2 = 90, so the four passes end at
                // 360 and the 33 angles close the circle.
                var shortStep = i % 2 != 0;
                for (int j = 0; j < 8; j++)
                {
                    sameStepCount++;

                    step = shortStep ? 9.2f : 13.3f;
                    angles.Add(angles[angles.Count - 1] + step);
                    if (sameStepCount == 2)
                    {
                        sameStepCount = 0;
                        shortStep = !shortStep;
                    }
                }
            }

            for (int i = 0; i < angles.Count; i++)
            {
                var x = Mathf.Cos(angles[i] * Mathf.Deg2Rad);
                var y = Mathf.Sin(angles[i] * Mathf.Deg2Rad);
                
                Vector3 target = new Vector2(x,y) * 100;
                Gizmos.DrawRay(transform.position, target);
            }
        }
    }
}

/*
 * Fills a grid row with cells when its AddCells action is invoked. Each spawned cell gets a level
 * number if it carries a level button renderer or system. The row keeps the created GridCell
 * components in Cells.
 */
using System;
using Scrpts.UI;
using UnityEngine;

namespace Scrpts
{
    public class GridRow : MonoBehaviour
    {
        public Action<GameObject, int, int> AddCells;
        public Action RemoveCells;

        public GridCell[] Cells;

        private void Awake()
        {
            AddCells += OnAddCells;
            RemoveCells += OnRemoveCells;
        }

        private void OnDestroy()
        {
            AddCells -= OnAddCells;
            RemoveCells -= OnRemoveCells;
        }
        
        private void OnAddCells(GameObject prefab, int cellCount, int index)
        {
            var cells = new GridCell[cellCount];
            
            for (int i = 0; i < cellCount; i++)
            {
                var go = Instantiate(prefab, transform);
                var cellComponent = go.GetComponent<GridCell>();
                // Counts 24 levels per page two levels up, then row by row. For example, page 1,
                // row 2 of six-cell rows, cell 3 gives 24 + 12 + 3 = 39.
                var levelIndex = transform.parent.parent.GetSiblingIndex() * 24 + index * cellCount + i;

                if (go.TryGetComponent<LevelButtonRenderer>(out var renderer))
                {
                    renderer.Init(levelIndex);
                }

                // The system index uses the parent's sibling index, as the system rows sit directly
                // on their page, with the same stride of 24.
                levelIndex = transform.parent.GetSiblingIndex() * 24 + index * cellCount + i;
                
                if (go.TryGetComponent<LevelButtonSystem>(out var system))
                {
                    system.Init(levelIndex);
                }
                
                cellComponent.UpdateGridCell();
                cells[i] = cellComponent;
            }

            // Cells is replaced only after the loop and holds exactly cellCount entries.
            Cells = cells;
        }

        private void OnRemoveCells()
        {
            // Destroy is deferred to the end of the frame, so childCount holds steady during this
            // loop.
            for (int i = 0; i < transform.childCount; i++)
                Destroy(transform.GetChild(i).gameObject);
        }
    }
}

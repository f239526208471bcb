/*
 * Rebuilds a UI grid whenever the inspector GridSize changes. Update compares GridSize with the
 * last size it built, then clears every row under GridContainer and spawns GridSize.y rows. Each
 * row is told through GridRow.AddCells to fill itself with GridSize.x cells.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scrpts
{
    public class GameGridControler : MonoBehaviour
    {
        [Header("UI Settings")] 
        public Vector2Int GridSize;
        [Space(10)]
        public Transform GridContainer;
        
        [Space(10)]
        [SerializeField] private GameObject RowPrefab;
        [SerializeField] private GameObject CellPrefab;
        
        private Vector2Int _LastGridSize;

        void Awake()
        {
            // Starting at zero means any non-zero GridSize builds the grid on the first Update.
            _LastGridSize = Vector2Int.zero;
        }

        void Update()
        {
            if (_LastGridSize != GridSize)
            {
                UpdateGrid(GridSize);
                _LastGridSize = GridSize;
            }
        }

        private void UpdateGrid(Vector2Int gridSize)
        {
            RemoveRows();
            AddRows(gridSize);
        }

        private void RemoveRows()
        {
            for (int i = 0; i < GridContainer.transform.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount stays fixed while
                // this loop runs.
                Destroy(GridContainer.transform.GetChild(i).gameObject);
            }
        }

        private void AddRows(Vector2Int gridSize)
        {
            for (int i = 0; i < gridSize.y; i++)
            {
                GameObject go = Instantiate(RowPrefab, GridContainer.transform);
                go.GetComponent<GridRow>().AddCells(CellPrefab, gridSize.x, i);
            }
        }
    }
}

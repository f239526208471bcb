/*
 * Fills the editor grid with spawner objects once the grid has been built. Start waits until the
 * grid controller's container has enough children. It then collects every descendant transform
 * depth-first and keeps those that carry a PanelUIExtension. The i-th configured prefab is placed
 * into the i-th panel and marked as a non-editable EditorSpawner.
 */
using Scrpts.UI.Drag___Drop_System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Scrpts
{
    [System.Serializable]
    public class SpawnObject
    {
        public GameObject Prefab;
    }

    public class EditorObjects : MonoBehaviour
    {
        /// <summary>
        /// Prefabs in spawn order: entry i is placed into the i-th panel found under the grid
        /// container.
        /// </summary>
        [SerializeField] SpawnObject[] ObjectsToSpawn;

        /// <summary>
        /// Read from the same GameObject in Awake, so it is ready before Start's wait condition
        /// uses it.
        /// </summary>
        GameGridControler gridControler;

        private void Awake()
        {
            gridControler = GetComponent<GameGridControler>();
        }

        IEnumerator Start()
        {
            // Panels are collected only once, after this point, so the wait holds until the
            // container has at least GridSize.y direct children.
            yield return new WaitUntil(() => { return gridControler.GridContainer.childCount >= gridControler.GridSize.y; });
            var childs = GetChildObjects(gridControler.GridContainer.transform);
            var panels = GetAllPanels(childs);

            for (int i = 0; i < ObjectsToSpawn.Length; i++)
            {
                // Spawns only when there are at least as many panels as prefabs and i is below the
                // GridSize.x * GridSize.y cell count; with fewer panels than prefabs, nothing is
                // spawned at all.
                if (panels.Length >= ObjectsToSpawn.Length && i < gridControler.GridSize.x * gridControler.GridSize.y)
                {
                    var editorObject = Instantiate(ObjectsToSpawn[i].Prefab, panels[i].transform).GetComponent<ObjectUIExtension>();
                    editorObject.type = Type.EditorSpawner;
                    editorObject.EditableObject = false;
                }
            }
        }

        PanelUIExtension[] GetAllPanels(List<Transform> childs)
        {
            List<PanelUIExtension> panels = new List<PanelUIExtension>();

            foreach (Transform item in childs)
            {
                if (item.TryGetComponent(out PanelUIExtension panel))
                {
                    panels.Add(panel);
                }
            }

            return panels.ToArray();
        }

        /// <summary>
        /// Pre-order walk: each child is followed by all of its own descendants before the next
        /// sibling, which fixes the panel order used for spawning.
        /// </summary>
        List<Transform> GetChildObjects(Transform root)
        {
            var result = new List<Transform>();
            for (int i = 0; i < root.childCount; i++)
            {
                result.Add(root.GetChild(i));
                result.AddRange(GetChildObjects(root.GetChild(i)));
            }
            return result;
        }
    }
}

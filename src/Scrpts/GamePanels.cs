/*
 * Shows one pair of panels at a time: the system panel and the renderer panel with the same index.
 * Awake appends the children of each root to its list, logging an exception for an unassigned
 * root, and resets index to 0. Start then calls ChangePanel(0), so only the first pair is active.
 * Later calls step the index with wrap-around.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scrpts
{
    public class GamePanels : MonoBehaviour
    {
        [Space(10)]
        [SerializeField] GameObject SystemPanelRoot;
        [SerializeField] GameObject RendererPanelRoot;

        [Space(20)]
        [SerializeField] int index;

        /// <summary>
        /// Awake appends to these lists, so any entries set in the inspector are kept ahead of the
        /// root's children.
        /// </summary>
        [SerializeField] List<GameObject> SystemPanels = new List<GameObject>();
        [SerializeField] List<GameObject> RendererPanels = new List<GameObject>();

        void Awake()
        {
            if (SystemPanelRoot == null)
            {
                Debug.LogException(new System.Exception($"System Panel Root is NUll ({gameObject.name})"));
            }
            else
            {
                for (int i = 0; i < SystemPanelRoot.transform.childCount; i++)
                {
                    SystemPanels.Add(SystemPanelRoot.transform.GetChild(i).gameObject);
                }
            }

            if (RendererPanelRoot == null)
            {
                Debug.LogException(new System.Exception($"Renderer Panel Root is NUll ({gameObject.name})"));
            }
            else
            {
                for (int i = 0; i < RendererPanelRoot.transform.childCount; i++)
                {
                    RendererPanels.Add(RendererPanelRoot.transform.GetChild(i).gameObject);
                }
            }
            index = 0;
        }

        void Start()
        {
            ChangePanel(0);
        }

        public void ChangePanel(int direction)
        {
            // The count of system panels sets the range. RendererPanels is indexed with the same
            // i, so it must hold at least that many entries.
            var lenght = SystemPanels.Count;
            // Any overshoot goes to 0 and any undershoot to the last index: with 3 panels, index 2
            // plus 1 gives 0, and index 0 minus 1 gives 2.
            if (index + direction >= lenght)
                index = 0;
            else if (index + direction < 0)
                index = lenght - 1;
            else
                index += direction;

            for (int i = 0; i < lenght; i++)
            {
                RendererPanels[i].SetActive(i == index);
                SystemPanels[i].SetActive(i == index);
            }
        }
    }
}

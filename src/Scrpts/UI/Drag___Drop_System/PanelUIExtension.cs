using System;
using UnityEngine;

namespace Scrpts.UI.Drag___Drop_System
{
    public class PanelUIExtension : MonoBehaviour
    {
        [SerializeField] private Type type;

        /// <summary>
        /// Hides Object.GetType, so callers holding a PanelUIExtension receive the panel Type enum.
        /// </summary>
        public Type GetType() => type;

        /// <summary>
        /// Shop panels accept objects only in the editor scene, and spawner panels never accept
        /// them; objects already on the game grid follow the backpack's rule.
        /// </summary>
        public bool CanDropObject(Type objectType)
        {
            //none - on floor

            if (objectType == Type.None)
            {
                return (type is not Type.Shop || Scenes.IsEditorScene) &&
                       type is not Type.EditorSpawner;
            }
            if (objectType == Type.Shop)
            {
                return (type is not Type.Shop || Scenes.IsEditorScene) &&
                       type is not Type.EditorSpawner;
            }
            if (objectType == Type.Backpack || objectType == Type.GameGrid)
            {
                return (type is not Type.Shop || Scenes.IsEditorScene) &&
                       type is not Type.EditorSpawner;
            }
            if (objectType == Type.EditorSpawner)
            {
                return type is not Type.EditorSpawner;
            }

            return false;
        }
    }
    
}

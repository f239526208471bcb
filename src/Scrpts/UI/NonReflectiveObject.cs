/*
 * Declares a component with no members; adding it brings no behaviour by itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scrpts.UI
{
    public class NonReflectiveObject : MonoBehaviour
    {
    }
}

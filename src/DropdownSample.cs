/*
 * Shows the two dropdowns' selected indices when the button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DropdownSample : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text = null;
    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder = null;
    [SerializeField] private TMP_Dropdown dropdownWithPlaceholder = null;

    public void OnButtonClick()
    {
        // TMP_Dropdown reports -1 while its placeholder is shown, so only the placeholder
        // dropdown's selection is checked.
        text.text = dropdownWithPlaceholder.value > -1 ? 
        "Selected values:\n" + dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value : 
        "Error: Please make a selection";
    }
}

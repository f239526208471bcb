// Stand-in for TextMesh Pro: texts, the dropdown's value and an input field that passes each
// typed character through its validator.
namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : Behaviour
    {
        /// <summary>The chosen option; -1 while a placeholder shows and nothing is chosen.</summary>
        public int value;
    }

    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }

    public class TMP_InputField : Behaviour
    {
        public string text = "";
        public TMP_InputValidator inputValidator;
        public int caretPosition;

        /// <summary>A typed character: the validator, when there is one, writes it into the text.</summary>
        public void Append(char input)
        {
            if (inputValidator == null)
            {
                text += input;
                caretPosition = text.Length;
                return;
            }
            inputValidator.Validate(ref text, ref caretPosition, input);
        }
    }
}

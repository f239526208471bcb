/*
 * Input validator that appends each accepted digit to the end of the text, whatever pos was.
 */
using System;
using UnityEngine;

namespace TMPro
{
    /// <summary>
    /// Sample Keyboard Validator which only supports digits.
    /// </summary>
    [Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            if (ch >= '0' && ch <= '9')
            {
                text += ch.ToString();
                pos += 1;
                return ch;
            }

            // Returning the null character rejects the keystroke and leaves text and pos
            // untouched.
            return (char)0;
        }
    }
}

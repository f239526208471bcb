/*
 * Formats digits typed one at a time into a phone number of the form (555) 123-4567, inserting the
 * brackets, space and dash itself as the text length reaches each position, and logging every
 * call.
 */
using System;
using UnityEngine;

namespace TMPro
{
    /// <summary>
    /// Validator which supports digits and format of a phone number
    /// </summary>
    [Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
        
            if (ch >= '0' && ch <= '9')
            {
                int length = text.Length;

                // Only the iteration where i equals the current length appends anything, but every
                // iteration overwrites pos, so pos ends as set by the case for that length; for
                // lengths 0 to 13 that equals the new text length.
                for (int i = 0; i < length + 1; i++)
                {
                    switch (i)
                    {
                        // Typing 5551234567 into an empty field passes through lengths 0, 2, 3, 6,
                        // 7, 8, 10, 11, 12 and 13 and yields (555) 123-4567 with pos 14.
                        case 0:
                            if (i == length)
                                text = "(" + ch.ToString();
                            pos = 2;
                            break;
                        // Lengths 1, 4, 5 and 9 are skipped by that sequence; they cover text that
                        // already holds a partial prefix, such as (555 receiving ") " before the
                        // digit.
                        case 1:
                            if (i == length)
                                text = text + ch.ToString();
                            pos = 2;
                            break;
                        case 2:
                            if (i == length)
                                text = text + ch.ToString();
                            pos = 3;
                            break;
                        case 3:
                            if (i == length)
                                text = text + ch.ToString() + ") ";
                            pos = 6;
                            break;
                        case 4:
                            if (i == length)
                                text = text + ") " + ch.ToString();
                            pos = 7;
                            break;
                        case 5:
                            if (i == length)
                                text = text + " " + ch.ToString();
                            pos = 7;
                            break;
                        case 6:
                            if (i == length)
                                text = text + ch.ToString();
                            pos = 7;
                            break;
                        case 7:
                            if (i == length)
                                text = text + ch.ToString();
                            pos = 8;
                            break;
                        case 8:
                            if (i == length)
                                text = text + ch.ToString() + "-";
                            pos = 10;
                            break;
                        case 9:
                            if (i == length)
                                text = text + "-" + ch.ToString();
                            pos = 11;
                            break;
                        case 10:
                            if (i == length)
                                text = text + ch.ToString();
                            pos = 11;
                            break;
                        case 11:
                            if (i == length)
                                text = text + ch.ToString();
                            pos = 12;
                            break;
                        case 12:
                            if (i == length)
                                text = text + ch.ToString();
                            pos = 13;
                            break;
                        // At length 14 or more no case matches, nothing is appended and pos stays
                        // 14 from the last case, yet the digit is still returned as accepted.
                        case 13:
                            if (i == length)
                                text = text + ch.ToString();
                            pos = 14;
                            break;
                    }
                }
                return ch;
            }

            return (char)0;
        }
    }
}

/*
 * Hands itself to the level button with the same index, through the static OnInitRenderer, after
 * the end of the frame in which Init runs. It also passes a selected index on to
 * GameLevel.UpdateLevel.
 */
using Scrpts.Game_Level;
using Scrpts.UI.Drag___Drop_System;
using System.Collections;
using TMPro;
using UnityEngine;

public class LevelButtonSystem : MonoBehaviour
{
    public static InitRenderer OnInitRenderer;
    public delegate void InitRenderer(int index, LevelButtonSystem system);

    public void Init(int index)
    {
        StartCoroutine(InitSystem(index));
    }

    IEnumerator InitSystem(int index)
    {
        yield return new WaitForEndOfFrame();

        OnInitRenderer?.Invoke(index, this);
    }

    public void ShowIndex(int index)
    {
        Debug.Log($"System said: indexID: {index}, index: {index + 1}");

        GameLevel.UpdateLevel.Invoke(index);
    }
}

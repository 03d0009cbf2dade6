// Stand-in for 2D Toolkit's tk2dTextMesh (the project's customised copy, with Height and
// HorizontalAlign): headless, written from the game's calls. It draws nothing. Commit() takes the
// text as the mesh would show it (cut to maxChars) into CommittedText, so the host can print the
// visible texts.
using System;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
    public Color color2 = Color.white;
    public Vector3 scale = Vector3.one;
    public int maxChars = 16;
    public TextAnchor anchor = TextAnchor.LowerLeft;

    // The project's HorizontalAlign enum lives in the game's scripts, which this assembly cannot
    // reference, so the value is kept as a System.Enum (any enum converts to it).
    public Enum HorizontalAlign;

    // Height of one line of the font before scale; the font itself is not modelled.
    public float lineHeight = 32f;

    private string committedText = "";

    /// <summary>The text as last committed, cut to maxChars.</summary>
    public string CommittedText
    {
        get { return committedText; }
    }

    /// <summary>Height of the committed text: its line count times the line height, scaled.</summary>
    public float Height
    {
        get
        {
            if (string.IsNullOrEmpty(committedText))
                return 0f;
            int lines = committedText.Split('\n').Length;
            return lines * lineHeight * scale.y;
        }
    }

    public void Init()
    {
        Commit();
    }

    public void Commit()
    {
        string value = text ?? "";
        committedText = value.Length > maxChars ? value.Substring(0, maxChars) : value;
    }
}

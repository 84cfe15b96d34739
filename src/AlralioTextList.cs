/*
 * Keeps a short, time-limited list of text lines and renders it as UI rich text. Each Add appends
 * a line with its own countdown taken from duration. Update subtracts frame time, removes expired
 * lines, then drops the oldest until at most maxLine remain. ToRichText wraps coloured lines in
 * color tags, using the RRGGBBAA hex from ColorToHexStr.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System;

public class AlralioTextList : MonoBehaviour 
{
    class Line
    {
        public string text;
        /// <summary>
        /// Seconds left before Update removes the line.
        /// </summary>
        public float timer;
        /// <summary>
        /// When false, color is ignored and the line is written without a color tag.
        /// </summary>
        public bool colorful;
        public Color color;
    }

    public float duration = 3f;
    public int maxLine = 10;
    LinkedList<Line> lines = new LinkedList<Line>();

    public void Add(string text)
    {
        Line line = new Line();
        line.text = text;
        // duration is read when the line is added, so changing it later affects only new lines.
        line.timer = duration;
        line.colorful = false;
        lines.AddLast(line);
    }

    public void Add(string text, Color color)
    {
        Line line = new Line();
        line.text = text;
        line.timer = duration;
        line.colorful = true;
        line.color = color;
        lines.AddLast(line);
    }

    public static Color HexToColor(int hex)
    {
        // Splits the bits as RRGGBBAA. For example 0x00FF0080 gives red 0, green 1, blue 0 and
        // alpha 128/255, about 0.5.
        return new Color(((hex >> 24) & 0xFF) / 255.0f,
            ((hex >> 16) & 0xFF) / 255.0f,
            ((hex >> 8) & 0xFF) / 255.0f,
            ((hex >> 0) & 0xFF) / 255.0f);
    }

    public static Color HexStrToColor(string hex)
    {
        // Takes hex digits with no leading # or 0x. Eight-digit values above 7FFFFFFF parse to
        // negative ints, and HexToColor's masking still splits them correctly. Text that is not
        // hex makes int.Parse throw.
        int v = int.Parse(hex, NumberStyles.AllowHexSpecifier);
        return HexToColor(v);
    }

    public static string ColorToHexStr(Color c)
    {
        Color32 c32 = c;
        // Color32 holds each channel as 0–255, and X8 prints the packed bits as eight hex digits
        // even when the red shift makes the int negative. Color.red becomes FF0000FF.
        int hex = c32.r << 24 | c32.g << 16 | c32.b << 8 | c32.a;
        return string.Format("{0:X8}", hex);
    }

    public string ToRichText()
    {
        LinkedListNode<Line> current = lines.First;
        string s = string.Empty;
        while (current != null)
        {
            if (current.Value.colorful)
            {
                s += "<color=#" + ColorToHexStr(current.Value.color) + ">"
                + current.Value.text + "</color>\n";
            }
            else
            {
                s += current.Value.text + System.Environment.NewLine;
            }

            current = current.Next;
        }
        return s;
    }

    void Start()
    {

    }

    void Update()
    {
        var current = lines.First;
        while (current != null)
        {
            current.Value.timer -= Time.deltaTime;
            if (current.Value.timer < 0)
            {
                // Take the next node before Remove, because a removed node no longer links to its
                // neighbours.
                var next = current.Next;
                lines.Remove(current);
                current = next;
            }
            else
            {
                current = current.Next;
            }
        }

        // Expired lines are removed first, then the oldest from the front. With maxLine 10 and 12
        // lines left, the first two go.
        while (lines.Count > maxLine)
        {
            lines.RemoveFirst();
        }
    }
}

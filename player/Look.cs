/*
 * Turns the live object tree into text and finds objects by name for the command loop. Print walks
 * each root from Engine.Roots depth first and writes one line per active object, indented two
 * spaces per level, then the cursor's name. Find walks the same order and returns the first active
 * match. Both stop at an object whose own active flag is off, so nothing under it is reached.
 * ClickPoint gives the world point that a click on an object should use.
 */
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// What a player sees, in words: every active object under its parent, with its position and,
/// where it applies, colour, grey effect, scale, turn, collider; and the cursor.
/// </summary>
public static class Look
{
    public static void Print(TextWriter output)
    {
        foreach (GameObject root in Engine.Roots())
        {
            Print(output, root.transform, "");
        }
        output.WriteLine("cursor: " + (Cursor.current == null ? "default" : Cursor.current.name));
    }

    static void Print(TextWriter output, Transform t, string indent)
    {
        // activeSelf reads only this object's own flag, but the recursion stops here, so no
        // descendant of an inactive object is printed either.
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        string line = indent + t.name + " " + Pair(t.position.x, t.position.y);
        var sprite = t.GetComponent<SpriteRenderer>();
        // White is the default tint and is left out; a grey tint of 0.5, 0.5, 0.5, 1 prints as
        // colour 0.5 0.5 0.5 1.
        if (sprite != null && sprite.color != Color.white)
        {
            line += " colour " + Num(sprite.color.r) + " " + Num(sprite.color.g) + " " + Num(sprite.color.b) + " " + Num(sprite.color.a);
        }
        if (t.GetComponent<_2dxFX_GrayScale>() != null || t.GetComponent<_2dxFX._2dxFX_AL_GrayScale>() != null)
        {
            line += " grey";
        }
        // Only x and y are compared, so a z scale other than 1 alone prints nothing; this is local
        // scale, while the printed position is in world space.
        if (t.localScale.x != 1 || t.localScale.y != 1)
        {
            line += " scale " + Pair(t.localScale.x, t.localScale.y);
        }
        // eulerAngles.z lies in the range 0 to 360, so a turn of -90 prints as turned 270.
        if (t.rotation.eulerAngles.z != 0)
        {
            line += " turned " + Num(t.rotation.eulerAngles.z);
        }
        var box = t.GetComponent<BoxCollider2D>();
        if (box != null && box.enabled)
        {
            line += " collider";
        }
        output.WriteLine(line);
        foreach (Transform child in t)
        {
            Print(output, child, indent + "  ");
        }
    }

    /// <summary>The first active object of that name, depth first.</summary>
    public static GameObject Find(string name)
    {
        foreach (GameObject root in Engine.Roots())
        {
            GameObject found = Find(root.transform, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    static GameObject Find(Transform t, string name)
    {
        if (!t.gameObject.activeSelf)
        {
            return null;
        }
        if (t.name == name)
        {
            return t.gameObject;
        }
        foreach (Transform child in t)
        {
            GameObject found = Find(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>Where a click on the object lands: its collider's centre, else its position.</summary>
    public static Vector3 ClickPoint(GameObject go)
    {
        var box = go.GetComponent<BoxCollider2D>();
        Vector3 p = go.transform.position;
        if (box == null)
        {
            return p;
        }
        Vector3 scale = go.transform.lossyScale;
        // The collider offset is in local units, so it is multiplied by lossyScale: position (2,
        // 0), offset (0.5, 0) and scale 2 give (3, 0). Rotation is not applied, and z is set to 0.
        return new Vector3(p.x + box.offset.x * scale.x, p.y + box.offset.y * scale.y, 0);
    }

    static string Num(float v)
    {
        // Prints at most two decimals and drops trailing zeros, in the invariant culture so a
        // decimal comma never appears: 0.504 prints as 0.5 and 3 prints as 3.
        return v.ToString("0.##", CultureInfo.InvariantCulture);
    }

    static string Pair(float x, float y)
    {
        return "(" + Num(x) + ", " + Num(y) + ")";
    }
}

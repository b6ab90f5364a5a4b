// The host's part: starts the engine stand-in on scene Init, runs frames, turns typed commands into touches and keys,
// and prints what the game shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Runs a game on the engine from text commands and prints what its scene holds. Start loads the
/// "Init" scene with the game's assembly, and Run dispatches each line by its first word. Tap and
/// Drag find an object by path, take its screen point and feed touch states one frame each; a point
/// with negative x means there is nothing to touch, and the gesture is skipped. Find and Show use
/// the same path form, where "#N" picks one of several same-named siblings, so a path that Show
/// prints can be given back to tap or drag.
/// </summary>
public class Host
{
    /// <summary>
    /// Number of move frames in a drag: with 10, the touch advances a tenth of the way each frame.
    /// </summary>
    private const int DragFrames = 10;

    public void Start()
    {
        Engine.Start("Init", typeof(GameManager).Assembly);
    }

    /// <summary>Runs one command line; returns false for a line it does not know.</summary>
    public bool Run(string line)
    {
        // At most two pieces, so the argument keeps its inner spaces: "drag A B" gives "drag" and
        // "A B". Blank lines and lines starting with "#" are accepted and do nothing.
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }
        // A missing argument is null; a bare "tap" then taps an empty spot of the screen.
        string arg = words.Length > 1 ? words[1].Trim() : null;
        switch (words[0])
        {
            case "wait":
                Engine.Seconds(float.Parse(arg, CultureInfo.InvariantCulture));
                return true;
            case "frames":
                Engine.Frames(int.Parse(arg, CultureInfo.InvariantCulture));
                return true;
            case "tap":
                Tap(arg);
                return true;
            case "drag":
                string[] ends = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Drag(ends[0], ends[1]);
                return true;
            case "key":
                // "escape" maps straight to KeyCode.Escape; any other name is parsed as a KeyCode
                // name, ignoring case. One frame follows so the game sees the key.
                Engine.Key(arg == "escape" ? KeyCode.Escape : (KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                Engine.Frame();
                return true;
            case "focus":
                Engine.Focus(arg == "on");
                Engine.Frame();
                return true;
            case "network":
                Engine.Network(arg == "on");
                return true;
            case "show":
                Show(arg);
                return true;
        }
        return false;
    }

    public void Tap(string path)
    {
        // Both EmptyPoint and PointOf return (-1,-1) when they have no point, so the tap is
        // skipped.
        Vector3 point = path == null ? EmptyPoint() : PointOf(path);
        if (point.x < 0.0f)
        {
            return;
        }
        // Each touch state lasts one frame, in the same order Drag uses at its ends.
        Engine.Touch(point, true, true, false);
        Engine.Frame();
        Engine.Touch(point, false, false, true);
        Engine.Frame();
        Engine.Touch(point, false, false, false);
        Engine.Frame();
    }

    public void Drag(string from, string to)
    {
        Vector3 start = PointOf(from);
        Vector3 end = PointOf(to);
        if (start.x < 0.0f || end.x < 0.0f)
        {
            return;
        }
        Engine.Touch(start, true, true, false);
        Engine.Frame();
        // i runs from 1 to DragFrames, so the first move is already a tenth of the way and the
        // last lands on end; i = 3 gives t = 0.3.
        for (int i = 1; i <= DragFrames; i++)
        {
            Engine.Touch(Vector3.Lerp(start, end, (float)i / DragFrames), false, true, false);
            Engine.Frame();
        }
        Engine.Touch(end, false, false, true);
        Engine.Frame();
        Engine.Touch(end, false, false, false);
        Engine.Frame();
    }

    /// <summary>A point of the screen where no collider lies; (-1,-1) when there is none.</summary>
    private Vector3 EmptyPoint()
    {
        // Tries the centre column from y = 640 down to y = 40 in steps of 40, which is 16 points,
        // and returns the first with no collider; Screen.width / 2 is integer division, e.g. 1080
        // gives 540.
        for (int y = 640; y > 0; y -= 40)
        {
            Vector3 point = new Vector3(Screen.width / 2, y, 0.0f);
            if (!Engine.HitsCollider(point))
            {
                return point;
            }
        }
        return new Vector3(-1.0f, -1.0f, 0.0f);
    }

    private Vector3 PointOf(string path)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            Engine.Print("[host] not found: " + path);
            return new Vector3(-1.0f, -1.0f, 0.0f);
        }
        return Engine.ScreenPointOf(go);
    }

    /// <summary>A path or name as GameObject.Find takes it, where "#N" after a name picks the N-th sibling of that name.</summary>
    public static GameObject Find(string path)
    {
        // Paths without "#" go to GameObject.Find; those with "#" are walked here, one level per
        // part, starting from the scene roots.
        if (!path.Contains("#"))
        {
            return GameObject.Find(path);
        }
        string[] parts = path.Trim('/').Split('/');
        List<Transform> level = Roots();
        Transform found = null;
        foreach (string part in parts)
        {
            string[] nameIndex = part.Split('#');
            // A part without "#" takes index 0, the first of that name. index drops only on a name
            // match, so "Card#2" skips two "Card" siblings and takes the third, counting inactive
            // ones as NameOf does.
            int index = nameIndex.Length > 1 ? int.Parse(nameIndex[1], CultureInfo.InvariantCulture) : 0;
            found = null;
            foreach (Transform tr in level)
            {
                if (tr.name == nameIndex[0] && index-- == 0)
                {
                    found = tr;
                    break;
                }
            }
            // An inactive pick gives null, as GameObject.Find finds no inactive object.
            if (found == null || !found.gameObject.activeInHierarchy)
            {
                return null;
            }
            level = Children(found);
        }
        return found.gameObject;
    }

    public void Show(string path)
    {
        List<Transform> level;
        string prefix = "";
        if (path == null)
        {
            level = Roots();
        }
        else
        {
            GameObject go = Find(path);
            if (go == null)
            {
                Engine.Print("[host] not found: " + path);
                return;
            }
            // Only that object's subtree is printed, prefixed with its parent's path so each line
            // is a full path.
            level = new List<Transform> { go.transform };
            prefix = PathOf(go.transform.parent);
        }
        StringBuilder sb = new StringBuilder();
        foreach (Transform tr in level)
        {
            ShowTree(tr, prefix, level, sb);
        }
        Engine.Print(sb.ToString().TrimEnd('\n'));
    }

    private static void ShowTree(Transform tr, string prefix, List<Transform> siblings, StringBuilder sb)
    {
        // An inactive object is left out together with its whole subtree.
        if (!tr.gameObject.activeInHierarchy)
        {
            return;
        }
        // A line is the path, then the label text in quotes, the sprite name in brackets, and
        // "(hidden)" for a disabled widget.
        string path = prefix + NameOf(tr, siblings);
        sb.Append(path);
        UILabel label = tr.GetComponent<UILabel>();
        if (label != null)
        {
            sb.Append(" \"").Append(label.text).Append('"');
        }
        UISprite sprite = tr.GetComponent<UISprite>();
        if (sprite != null)
        {
            sb.Append(" [").Append(sprite.spriteName).Append(']');
        }
        UIWidget widget = tr.GetComponent<UIWidget>();
        if (widget != null && !widget.enabled)
        {
            sb.Append(" (hidden)");
        }
        sb.Append('\n');
        // The child list is also the sibling list used to name each child.
        List<Transform> children = Children(tr);
        foreach (Transform child in children)
        {
            ShowTree(child, path + "/", children, sb);
        }
    }

    private static string PathOf(Transform tr)
    {
        if (tr == null)
        {
            return "";
        }
        // Recurses up to the root; each level adds "name/", so a parent's path ends in "/" and a
        // root's parent gives "".
        List<Transform> siblings = tr.parent == null ? Roots() : Children(tr.parent);
        return PathOf(tr.parent) + NameOf(tr, siblings) + "/";
    }

    private static string NameOf(Transform tr, List<Transform> siblings)
    {
        int index = 0;
        int count = 0;
        foreach (Transform sibling in siblings)
        {
            if (sibling.name == tr.name)
            {
                if (sibling == tr)
                {
                    index = count;
                }
                count++;
            }
        }
        // The index counts every same-named sibling, inactive ones too. "#N" is added only when
        // the name repeats: of three "Card" siblings the second is "Card#1", and a unique name
        // stays plain.
        return count > 1 ? tr.name + "#" + index : tr.name;
    }

    private static List<Transform> Roots()
    {
        List<Transform> roots = new List<Transform>();
        foreach (GameObject go in Engine.RootObjects())
        {
            roots.Add(go.transform);
        }
        return roots;
    }

    private static List<Transform> Children(Transform tr)
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < tr.childCount; i++)
        {
            children.Add(tr.GetChild(i));
        }
        return children;
    }
}

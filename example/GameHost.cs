// The player's input and screen, as typed commands: time passes only through them (wait, and the
// few frames a tap, drag or key takes), so a session is deterministic.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MobileJoyPad;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs the commands of a session on the loaded scene: wait SECONDS, tap, drag DX DY, draw DX DY,
/// release, click PATH, set PATH VALUE, answer yes|no, key NAME, background, foreground, screen,
/// quit.
/// </summary>
public static class GameHost
{
    /// <summary>
    /// Frames a drag takes to move, and frames it is held still before the release.
    /// </summary>
    public const int DragMoveFrames = 10;
    public const int DragHoldFrames = 10;

    public const string Commands = "wait SECONDS, tap, drag DX DY, draw DX DY, release, click PATH, set PATH VALUE, answer yes|no, key NAME, background, foreground, screen, quit";

    /// <summary>
    /// Where the finger holds a drawn bow, while it does.
    /// </summary>
    static Vector2? s_drawHeld;

    /// <summary>
    /// Runs one command line; returns what it prints (empty for most), or null for quit.
    /// </summary>
    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return string.Empty;
        }
        switch (words[0].ToLowerInvariant())
        {
            case "wait":
                Wait(words.Length > 1 ? Number(words[1]) : 1f);
                return string.Empty;
            case "tap":
                Tap();
                return string.Empty;
            case "drag":
                if (words.Length < 3)
                {
                    return "usage: drag DX DY";
                }
                Drag(Number(words[1]), Number(words[2]));
                return string.Empty;
            case "draw":
                if (words.Length < 3)
                {
                    return "usage: draw DX DY";
                }
                Draw(Number(words[1]), Number(words[2]));
                return string.Empty;
            case "release":
                Release();
                return string.Empty;
            case "click":
                if (words.Length < 2)
                {
                    return "usage: click PATH";
                }
                return Click(line.Trim().Substring(words[0].Length).Trim());
            case "set":
                if (words.Length < 3)
                {
                    return "usage: set PATH VALUE";
                }
                return Set(words[1], words[2]);
            case "answer":
                if (words.Length < 2)
                {
                    return "usage: answer yes|no";
                }
                return Answer(words[1]);
            case "background":
            case "foreground":
                // The phone sends the application to the background and back.
                Host.SendApplicationPause(words[0].ToLowerInvariant() == "background");
                Frames(1);
                return string.Empty;
            case "key":
                if (words.Length < 2)
                {
                    return "usage: key NAME";
                }
                return Key(line.Trim().Substring(words[0].Length).Trim());
            case "screen":
                return Screen();
            case "quit":
            case "exit":
                return null;
            default:
                return "unknown command: " + words[0] + " (" + Commands + ")";
        }
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Runs frames at 60 a second for that many seconds.
    /// </summary>
    public static void Wait(float seconds)
    {
        Host.Run(seconds);
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.RunFrame();
        }
    }

    /// <summary>
    /// A press and release on the action area (the jump).
    /// </summary>
    public static void Tap()
    {
        TapArea area = UnityEngine.Object.FindObjectOfType<TapArea>();
        if (area == null)
        {
            Console.WriteLine("(no tap area on screen)");
            return;
        }
        Vector2 at = Centre(area.rectTransform, 0.85f);
        EventSystem.SendPointerDown(area.gameObject, at);
        Frames(2);
        EventSystem.SendPointerUp(at);
        Frames(1);
    }

    /// <summary>
    /// A press on the shot area, a move by (dx, dy) screen pixels over a few frames, a short hold,
    /// and the release.
    /// </summary>
    public static void Drag(float dx, float dy)
    {
        if (!Draw(dx, dy))
        {
            return;
        }
        for (int i = 0; i < DragHoldFrames; i++)
        {
            EventSystem.SendDrag(s_drawHeld.Value);
            Frames(1);
        }
        Release();
    }

    /// <summary>
    /// A press on the shot area and a move by (dx, dy) screen pixels over a few frames; the finger
    /// then stays down (the bow drawn) until Release.
    /// </summary>
    public static bool Draw(float dx, float dy)
    {
        ShotArea area = UnityEngine.Object.FindObjectOfType<ShotArea>();
        if (area == null)
        {
            Console.WriteLine("(no shot area on screen)");
            return false;
        }
        Vector2 start = Centre(area.rectTransform, 0.35f);
        EventSystem.SendPointerDown(area.gameObject, start);
        Frames(1);
        for (int i = 1; i <= DragMoveFrames; i++)
        {
            EventSystem.SendDrag(start + new Vector2(dx, dy) * i / DragMoveFrames);
            Frames(1);
        }
        s_drawHeld = start + new Vector2(dx, dy);
        return true;
    }

    /// <summary>
    /// Lifts the finger that holds the bow drawn (fires), one frame then runs.
    /// </summary>
    public static void Release()
    {
        if (s_drawHeld == null)
        {
            Console.WriteLine("(no drag held)");
            return;
        }
        EventSystem.SendPointerUp(s_drawHeld.Value);
        s_drawHeld = null;
        Frames(1);
    }

    /// <summary>
    /// The middle of a touch area on screen: its anchors give its share of the screen's width.
    /// </summary>
    static Vector2 Centre(RectTransform area, float fallbackX)
    {
        float x = (area.anchorMin.x + area.anchorMax.x) * 0.5f;
        if (area.anchorMax.x <= area.anchorMin.x)
        {
            x = fallbackX;
        }
        return new Vector2(x * UnityEngine.Screen.width, 0.5f * UnityEngine.Screen.height);
    }

    /// <summary>
    /// Clicks a Button or Toggle by its hierarchy path (a [n] after a name picks the n-th child of
    /// that name), when it is active and interactable; one frame then runs.
    /// </summary>
    public static string Click(string path)
    {
        GameObject go = FindByPath(path);
        if (go == null)
        {
            return "no active object at " + path;
        }
        Selectable selectable = go.GetComponent<Selectable>();
        if (selectable == null)
        {
            return path + " is not a button or toggle";
        }
        if (!selectable.isActiveAndEnabled || !selectable.interactable)
        {
            return path + " is not interactable";
        }
        EventSystem.SendClick(go);
        Frames(1);
        return string.Empty;
    }

    /// <summary>
    /// Sets a Slider's value or an InputField's text by hierarchy path, as the player's finger or
    /// keyboard does, when it is active and interactable; one frame then runs.
    /// </summary>
    public static string Set(string path, string value)
    {
        GameObject go = FindByPath(path);
        Slider slider = go != null ? go.GetComponent<Slider>() : null;
        InputField field = go != null ? go.GetComponent<InputField>() : null;
        if (slider == null && field == null)
        {
            return go == null ? "no active object at " + path : path + " is not a slider or input field";
        }
        Selectable selectable = slider != null ? (Selectable)slider : field;
        if (!selectable.isActiveAndEnabled || !selectable.interactable)
        {
            return path + " is not interactable";
        }
        if (slider != null)
        {
            slider.value = Number(value);
        }
        else
        {
            field.text = value;
        }
        Frames(1);
        return string.Empty;
    }

    /// <summary>
    /// Presses the Yes (positive) or No (negative) button of the alert on screen; one frame then
    /// runs.
    /// </summary>
    public static string Answer(string button)
    {
        if (PaperPlaneTools.Alert.Open == null)
        {
            return "no alert on screen";
        }
        bool yes = button.ToLowerInvariant() == "yes";
        if (!yes && button.ToLowerInvariant() != "no")
        {
            return "usage: answer yes|no";
        }
        PaperPlaneTools.Alert.Open.Press(yes ? PaperPlaneTools.Alert.ButtonType.Positive : PaperPlaneTools.Alert.ButtonType.Negative);
        Frames(1);
        return string.Empty;
    }

    /// <summary>
    /// An active object by path from a root; "Name[n]" is the n-th child of that name (from 0).
    /// </summary>
    public static GameObject FindByPath(string path)
    {
        string[] parts = path.Trim('/').Split('/');
        Transform current = null;
        foreach (GameObject root in Roots())
        {
            if (root.name == parts[0])
            {
                current = root.transform;
                break;
            }
        }
        for (int i = 1; i < parts.Length && current != null; i++)
        {
            string name = parts[i];
            int index = 0;
            int bracket = name.IndexOf('[');
            if (bracket > 0 && name.EndsWith("]"))
            {
                index = int.Parse(name.Substring(bracket + 1, name.Length - bracket - 2), CultureInfo.InvariantCulture);
                name = name.Substring(0, bracket);
            }
            Transform next = null;
            int seen = 0;
            foreach (Transform child in current)
            {
                if (child.name == name)
                {
                    if (seen++ == index)
                    {
                        next = child;
                        break;
                    }
                }
            }
            current = next;
        }
        return current != null && current.gameObject.activeInHierarchy ? current.gameObject : null;
    }

    /// <summary>
    /// The active root objects, in the order they were made.
    /// </summary>
    static List<GameObject> Roots()
    {
        List<GameObject> roots = new List<GameObject>();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.parent == null)
            {
                roots.Add(t.gameObject);
            }
        }
        return roots;
    }

    /// <summary>
    /// A key pressed for one frame, then released (one more frame).
    /// </summary>
    public static string Key(string name)
    {
        KeyCode key;
        if (!Enum.TryParse(name, true, out key))
        {
            try
            {
                key = Input.KeyFromName(name.ToLowerInvariant());
            }
            catch (ArgumentException)
            {
                return "unknown key: " + name;
            }
        }
        Input.SetKey(key, true);
        Frames(1);
        Input.SetKey(key, false);
        Frames(1);
        return string.Empty;
    }

    /// <summary>
    /// What the screen shows: the visible texts and toggles by path, then the hero's state, the
    /// score and the coins, and what lies ahead of the hero.
    /// </summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "--- screen at {0:0.00} s", Time.time));
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (!Visible(text))
            {
                continue;
            }
            sb.AppendLine(PathOf(text.transform) + ": " + text.text.Replace("\n", " / "));
        }
        foreach (Toggle toggle in UnityEngine.Object.FindObjectsOfType<Toggle>())
        {
            if (toggle.isActiveAndEnabled)
            {
                sb.AppendLine(PathOf(toggle.transform) + ": " + (toggle.isOn ? "[on]" : "[off]"));
            }
        }
        // What click and set take that no text above names: sliders, input fields, icon buttons.
        foreach (Selectable selectable in UnityEngine.Object.FindObjectsOfType<Selectable>())
        {
            string shown = null;
            if (selectable is Slider)
            {
                shown = string.Format(CultureInfo.InvariantCulture, "[slider {0}]", ((Slider)selectable).value);
            }
            else if (selectable is InputField)
            {
                shown = "[field " + ((InputField)selectable).text + "]";
            }
            else if (selectable is Button && !Array.Exists(selectable.GetComponentsInChildren<Text>(), Visible))
            {
                shown = "[button]";
            }
            if (shown != null && OnScreen(selectable))
            {
                sb.AppendLine(PathOf(selectable.transform) + ": " + shown);
            }
        }
        if (PaperPlaneTools.Alert.Open != null)
        {
            sb.AppendLine("alert: " + PaperPlaneTools.Alert.Open.Title + " (answer yes|no)");
        }
        sb.AppendLine(State());
        sb.Append(Bow());
        sb.Append(Ahead());
        return sb.ToString().TrimEnd('\n', '\r');
    }

    /// <summary>
    /// What the bow shows, by distance from the hero: the arrows in flight and, while it is drawn,
    /// the trajectory preview's shown dots (first and last of each line) and the shoot helper.
    /// </summary>
    public static string Bow()
    {
        GameManager manager = GameManager.singleton;
        if (manager == null || !GamePlayVariables.Instance.IsGameStarted)
        {
            return string.Empty;
        }
        Vector3 origin = ((ArcherCharacterStateController)Kit.Field(manager, "m_viking")).transform.position;
        StringBuilder sb = new StringBuilder();
        List<string> arrows = new List<string>();
        foreach (ArcherArrowCustomPhysic arrow in UnityEngine.Object.FindObjectsOfType<ArcherArrowCustomPhysic>())
        {
            if (arrow.isActiveAndEnabled)
            {
                arrows.Add(Offset(origin, arrow.transform.position));
            }
        }
        if (arrows.Count > 0)
        {
            sb.AppendLine("arrows in flight: " + string.Join(", ", arrows));
        }
        foreach (Transform line in FindByPath("TrajectoryContainer").transform)
        {
            List<Transform> dots = new List<Transform>();
            foreach (Transform dot in line)
            {
                SpriteRenderer sprite = dot.GetComponent<SpriteRenderer>();
                if (dot.gameObject.activeInHierarchy && sprite.enabled && sprite.color.a > 0f)
                {
                    dots.Add(dot);
                }
            }
            if (dots.Count > 0)
            {
                sb.AppendLine("preview " + line.name + ": " + dots.Count + " dots from " + Offset(origin, dots[0].position) + " to " + Offset(origin, dots[dots.Count - 1].position));
            }
        }
        TouchFeedback helper = UnityEngine.Object.FindObjectOfType<TouchFeedback>();
        if (helper != null && ((Canvas)Kit.Field(helper, "_canvas")).enabled && ((Animator)Kit.Field(helper, "_animator")).GetBool("show"))
        {
            sb.AppendLine("shoot helper: shown");
        }
        return sb.ToString();
    }

    static string Offset(Vector3 origin, Vector3 position)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", position.x - origin.x, position.y - origin.y);
    }

    /// <summary>
    /// What the gameplay camera sees of the world, the art being blank: enemies, hazards, power-ups
    /// and gaps in the ground, by their distance from the hero (x ahead, y above).
    /// </summary>
    public static string Ahead()
    {
        GameManager manager = GameManager.singleton;
        Camera camera = Camera.main;
        if (manager == null || camera == null || !GamePlayVariables.Instance.IsGameStarted)
        {
            return string.Empty;
        }
        ArcherCharacterStateController hero = (ArcherCharacterStateController)Kit.Field(manager, "m_viking");
        Vector3 origin = hero.transform.position;
        List<KeyValuePair<float, string>> seen = new List<KeyValuePair<float, string>>();

        foreach (EnemyStateController enemy in UnityEngine.Object.FindObjectsOfType<EnemyStateController>())
        {
            bool dead = (EnemyStateController.EnemyStates)Kit.Field(enemy, "currentState") == EnemyStateController.EnemyStates.dead;
            AddSeen(seen, camera, origin, enemy.transform.Find("Charset").position, ShortName(enemy.gameObject) + (dead ? " dead" : string.Empty));
        }
        foreach (HazardController hazard in UnityEngine.Object.FindObjectsOfType<HazardController>())
        {
            AddSeen(seen, camera, origin, hazard.transform.position, ShortName(hazard.gameObject));
        }
        foreach (PowerUpCollision powerUp in UnityEngine.Object.FindObjectsOfType<PowerUpCollision>())
        {
            AddSeen(seen, camera, origin, powerUp.transform.position, ShortName(powerUp.transform.parent.gameObject));
        }

        // Gaps: where one ground box ends and the next begins further on.
        List<Bounds> grounds = new List<Bounds>();
        foreach (ColliderSortingLayer ground in UnityEngine.Object.FindObjectsOfType<ColliderSortingLayer>())
        {
            Collider2D c = ground.GetComponent<Collider2D>();
            if (c != null && c.enabled && ground.sortingLayer == ColliderSortingLayer.layerName.Grounds)
            {
                grounds.Add(c.bounds);
            }
        }
        grounds.Sort((a, b) => a.min.x.CompareTo(b.min.x));
        float reach = float.MinValue;
        foreach (Bounds b in grounds)
        {
            if (reach > float.MinValue && b.min.x > reach + 0.01f)
            {
                AddSeen(seen, camera, origin, new Vector3(reach, b.max.y, 0f), string.Format(CultureInfo.InvariantCulture, "gap {0:0.0} wide", b.min.x - reach));
            }
            reach = Mathf.Max(reach, b.max.x);
        }

        seen.Sort((a, b) => a.Key.CompareTo(b.Key));
        List<string> parts = new List<string>();
        foreach (KeyValuePair<float, string> item in seen)
        {
            parts.Add(item.Value);
        }
        return "ahead: " + (parts.Count == 0 ? "nothing" : string.Join(", ", parts));
    }

    static void AddSeen(List<KeyValuePair<float, string>> seen, Camera camera, Vector3 origin, Vector3 position, string name)
    {
        Vector3 viewport = camera.WorldToViewportPoint(position);
        if (viewport.x < 0f || viewport.x > 1.1f)
        {
            return;
        }
        seen.Add(new KeyValuePair<float, string>(position.x - origin.x, name + " " + Offset(origin, position)));
    }

    static string ShortName(GameObject go)
    {
        string name = go.name.Replace("(Clone)", string.Empty);
        foreach (string prefix in new[] { "Enemy_", "Hazard_", "PowerUp_" })
        {
            if (name.StartsWith(prefix))
            {
                name = name.Substring(prefix.Length);
            }
        }
        return name;
    }

    static bool Visible(Text text)
    {
        if (string.IsNullOrEmpty(text.text) || text.color.a <= 0f)
        {
            return false;
        }
        CanvasRenderer renderer = text.canvasRenderer;
        if (renderer != null && renderer.GetAlpha() <= 0f)
        {
            return false;
        }
        return OnScreen(text);
    }

    /// <summary>
    /// Active, enabled, and on a canvas that is drawn.
    /// </summary>
    static bool OnScreen(Behaviour ui)
    {
        if (!ui.isActiveAndEnabled)
        {
            return false;
        }
        foreach (Canvas canvas in ui.GetComponentsInParent<Canvas>())
        {
            if (!canvas.enabled)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The hero's state, the score and the coins, as the game holds them.
    /// </summary>
    public static string State()
    {
        GameManager manager = GameManager.singleton;
        if (manager == null)
        {
            return "(no game)";
        }
        ArcherCharacterStateController hero = (ArcherCharacterStateController)Kit.Field(manager, "m_viking");
        ScoringModel scoring = manager.GetComponent<ScoringModel>();
        string heroText = hero == null ? "none" : hero.name + " " + hero.currentState;
        List<string> powerUps = new List<string>();
        foreach (PowerUpIcon icon in UnityEngine.Object.FindObjectsOfType<PowerUpIcon>())
        {
            if (icon.isActive)
            {
                powerUps.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1:0.0}s", icon.name, (float)Kit.Field(icon, "_timeRemaining")));
            }
        }
        return "hero: " + heroText
            + " | world: " + (GamePlayVariables.Instance.WorldIsMoving ? "moving" : "stopped")
            + (GamePlayVariables.Instance.IsGameStarted ? " | run" : string.Empty)
            + " | score: " + scoring.currentScore
            + " | coins: " + scoring.currentCoin + " (total " + scoring.TotalCoin + ")"
            + (powerUps.Count > 0 ? " | power-ups: " + string.Join(", ", powerUps) : string.Empty);
    }

    /// <summary>
    /// The hierarchy path of an object; a name shared by siblings gets its index, as click takes it.
    /// </summary>
    public static string PathOf(Transform t)
    {
        string path = null;
        for (Transform p = t; p != null; p = p.parent)
        {
            string name = p.name;
            if (p.parent != null)
            {
                int same = 0, index = 0;
                foreach (Transform sibling in p.parent)
                {
                    if (sibling.name == name)
                    {
                        if (sibling == p)
                        {
                            index = same;
                        }
                        same++;
                    }
                }
                if (same > 1)
                {
                    name += "[" + index + "]";
                }
            }
            path = path == null ? name : name + "/" + path;
        }
        return path;
    }
}

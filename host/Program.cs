// The start of the game: does the Unity player's part (loads the main scene, runs the frame loop) and takes typed
// commands from standard input, a line each, so that a play can be typed or piped in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Each stepped frame advances 1/30 s, so "wait S" runs about S × 30 frames, rounded up: wait 2
    /// gives 60. Any wait above zero runs at least one frame, so wait 0.01 gives 1.
    /// </summary>
    const float FrameTime = 1f / 30f;
    const string Help =
@"commands:
  frames N          run N frames (1/30 s each)
  wait S            run S seconds
  down X Y          touch down at screen point X Y (pixels, origin bottom-left)
  move X Y          move the touch to X Y
  up                lift the touch
  tap X Y           down, one frame, up
  click NAME        click the active button of that object name (e.g. StartButton, ShopTab, OKButton)
  row N             click the button of row N of the open list
  show              print what the screen shows
  pause | resume    the application loses or gets back the focus
  quit              quit the application (saves)
  help              this list";

    /// <summary>
    /// The last touch position. up and tap lift the finger where it last was.
    /// </summary>
    static Vector2 s_touch;

    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        GameScene scene = GameScene.Load();
        // One frame runs right after loading, so the scene's Starts, and with them the game's
        // boot, happen before any command.
        Run(1);
        Console.WriteLine("Game started (type 'help' for commands).");

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splits on spaces and drops empty entries, so blank lines are skipped and extra
            // spaces are ignored.
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                // Execute returns false only for quit, which has already quit the application, so
                // returning here skips the quit at the end.
                if (!Execute(scene, words)) return;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                Console.WriteLine("bad arguments: " + line);
            }
            catch (IndexOutOfRangeException)
            {
                // A command given too few words fails on w[1] or w[2] and lands here.
                Console.WriteLine("missing arguments: " + line);
            }
        }
        EngineLoop.ApplicationQuit();   // the input ended without quit: the game still quits (and saves)
    }

    /// <summary>
    /// Only the command word is lower-cased. Object names after click stay case-sensitive.
    /// </summary>
    static bool Execute(GameScene scene, string[] w)
    {
        switch (w[0].ToLowerInvariant())
        {
            case "help": Console.WriteLine(Help); break;
            // A zero or negative N runs no frame.
            case "frames": Run(int.Parse(w[1])); break;
            case "wait": Run(Mathf.CeilToInt(Number(w[1]) / FrameTime)); break;
            case "down": Touch(TouchPhase.Began, Number(w[1]), Number(w[2])); break;
            case "move": Touch(TouchPhase.Moved, Number(w[1]), Number(w[2])); break;
            case "up": Touch(TouchPhase.Ended, s_touch.x, s_touch.y); break;
            case "tap":
                // A tap takes two frames: Began with its frame, then Ended with another.
                Touch(TouchPhase.Began, Number(w[1]), Number(w[2]));
                Touch(TouchPhase.Ended, s_touch.x, s_touch.y);
                break;
            case "click":
                UIButton button = FindButton(w[1]);
                if (button == null) Console.WriteLine("no active button named " + w[1]);
                else Click(button);
                break;
            case "row":
                HAObject[] rows = Rows(scene);
                // The index counts only the rows active at this moment, which is the same
                // numbering that show prints as "row N:".
                int index = int.Parse(w[1]);
                if (index < 0 || index >= rows.Length) Console.WriteLine("no row " + index);
                else Click(rows[index].haBtn.button);
                break;
            case "show": Show(scene); break;
            case "pause": EngineLoop.ApplicationPause(true); break;
            case "resume": EngineLoop.ApplicationPause(false); break;
            case "quit":
                EngineLoop.ApplicationQuit();
                Console.WriteLine("Bye.");
                return false;
            default: Console.WriteLine("unknown command: " + w[0] + " (type 'help')"); break;
        }
        return true;
    }

    /// <summary>
    /// Uses the invariant culture, so a dot is the decimal separator whatever the machine's locale.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    public static void Run(int frames)
    {
        for (int i = 0; i < frames; i++) EngineLoop.Step(FrameTime);
    }

    // A touch phase is seen for one frame; a held touch then stays stationary, a lifted one goes away.
    public static void Touch(TouchPhase phase, float x, float y)
    {
        // The position is stored before the frame runs, so a later up reuses it.
        s_touch = new Vector2(x, y);
        UnityEngine.Touch touch = new UnityEngine.Touch { fingerId = 0, position = s_touch, phase = phase, tapCount = 1 };
        Input.SetTouches(touch);
        Run(1);
        if (phase == TouchPhase.Ended) Input.SetTouches();
        else
        {
            touch.phase = TouchPhase.Stationary;
            Input.SetTouches(touch);
        }
    }

    /// <summary>
    /// Returns the first UIButton with exactly this name whose object is active in the hierarchy.
    /// When several match, such as OKButton in two open popups, whichever FindObjectsOfType lists
    /// first wins.
    /// </summary>
    public static UIButton FindButton(string name)
    {
        foreach (UIButton button in UnityEngine.Object.FindObjectsOfType(typeof(UIButton)))
            if (button.name == name && button.gameObject.activeInHierarchy) return button;
        return null;
    }

    // NGUI sends "OnClick" to the pressed object; the frame then runs.
    public static void Click(UIButton button)
    {
        // A disabled button only gets a printed note; the OnClick message is still sent.
        if (!button.isEnabled) Console.WriteLine("(" + button.name + " is disabled)");
        button.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        Run(1);
    }

    public static HAObject[] Rows(GameScene scene)
    {
        // Passing false leaves inactive rows out, so row numbers cover only visible rows.
        return scene.mainUI.listGrid.GetComponentsInChildren<HAObject>(false);
    }

    /// <summary>
    /// Builds the whole report in one StringBuilder and writes it at once. The header shows the
    /// hunting points against StageTable's target for the current stage.
    /// </summary>
    static void Show(GameScene scene)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("time {0:0.0}s  stage {1}  hunting {2}/{3}  meat {4}  gold {5}  god-stone {6}\n", Time.time,
            UserRecord.huntingRecord.stageLv, UserRecord.huntingRecord.huntingPoint,
            StageTable.GetStageData(UserRecord.huntingRecord.stageLv).GetHuntingPoint(UserRecord.huntingRecord.stageLv),
            UserRecord.wealthRecord.meet, UserRecord.wealthRecord.gold, UserRecord.wealthRecord.godStone);

        // MainUI's widget walk skips the list grid, and Panel prints the grid row by row instead.
        foreach (MonoBehaviour panel in new MonoBehaviour[] { scene.titleUI, scene.mainUI, scene.menuUI })
            if (panel.gameObject.activeInHierarchy) Panel(sb, panel.gameObject, panel == scene.mainUI ? scene.mainUI.listGrid.transform : null);
        // Every popup in PopupUI.popupStack is printed as a panel of its own, which is why Widgets
        // skips popups found under other panels.
        foreach (PopupUI popup in PopupUI.popupStack) Panel(sb, popup.gameObject, null);

        if (scene.wallUI.gameObject.activeInHierarchy)
        {
            foreach (HunterObject hunter in new[] { scene.wallUI.hunter, scene.wallUI.jeff })
                sb.AppendFormat("{0}: hp {1:0}/{2}  state {3}{4}{5}\n", hunter.name, hunter.hp, hunter.hunterRecord.GetTotalHealth(),
                    State(hunter.currentState), hunter.isTired ? "  tired" : "", hunter.isFixed ? "  repairing" : "");
            sb.AppendFormat("Wall: {0}{1}\n", scene.wallUI.wall.hpLabel.text, scene.wallUI.wall.tiredIcon.activeSelf ? "  (under repair)" : "");
            foreach (MessagePopup bubble in new[] { scene.wallUI.messageUI.hunterPopup, scene.wallUI.messageUI.jeffPopup })
                if (bubble.gameObject.activeSelf) sb.AppendFormat("{0} says: \"{1}\"\n", bubble.name == "HunterMessage" ? "Hunter" : "Jeff", bubble.textLabel.text);
        }

        List<MonsterObject> monsters = UnityEngine.Object.FindObjectsOfType(typeof(MonsterObject)).Cast<MonsterObject>()
            .Where(m => m.isActive).ToList();
        sb.AppendFormat("Monsters on the field: {0}\n", monsters.Count);
        foreach (MonsterObject m in monsters)
        {
            // Positions are in pixels with the origin bottom-left, the same space that down, move
            // and tap take, so a printed position can be tapped directly.
            Vector3 screen = scene.ingameCamera.WorldToScreenPoint(m.transform.position);
            sb.AppendFormat("  {0} (id {1}{2}) at screen {3:0},{4:0}  hp {5:0}/{6:0}  state {7}{8}\n", m.monsterData.name,
                m.monsterData.monsterID, m.isBoss ? ", boss" : "", screen.x, screen.y, m.hp, m.maxHp, State(m.currentState),
                m.isBoss && m.isStartBossTime ? string.Format("  boss time {0:0}s left", m.bossTime - m.bossTimer) : "");
        }
        if (scene.animController.cachedAnimTransform.gameObject.activeSelf)
        {
            Vector3 aim = scene.ingameCamera.WorldToScreenPoint(scene.animController.cachedAnimTransform.position);
            sb.AppendFormat("Crosshair at screen {0:0},{1:0}\n", aim.x, aim.y);
        }
        AudioSource bgm = SoundManager.instance.bgmSource;
        // Names the clip only while the BGM source is playing one.
        sb.AppendFormat("BGM: {0}\n", bgm.isPlaying && bgm.clip != null ? bgm.clip.name : "(none)");
        Console.Write(sb.ToString());
    }

    /// <summary>
    /// Drops the FSM_STATE_ID_ prefix and lower-cases the rest, so a value named FSM_STATE_ID_X
    /// prints as x.
    /// </summary>
    static string State(FSM_STATE state) { return state.ToString().Replace("FSM_STATE_ID_", "").ToLowerInvariant(); }

    // the active labels, sprites with a fill and buttons of a panel; a list's rows one line each
    static void Panel(StringBuilder sb, GameObject panel, Transform list)
    {
        sb.AppendFormat("[{0}]\n", panel.name);
        Widgets(sb, panel.transform, list, "  ");
        if (list == null) return;
        HAObject[] rows = list.GetComponentsInChildren<HAObject>(false);
        for (int i = 0; i < rows.Length; i++)
        {
            sb.AppendFormat("  row {0}:", i);
            StringBuilder rowText = new StringBuilder();
            // Each row's widgets go into their own builder with a one-space indent, and the
            // newlines are then removed so the row prints on one line after "row i:".
            Widgets(rowText, rows[i].transform, null, " ");
            sb.Append(rowText.ToString().Replace("\n", "")).Append('\n');
        }
    }

    static void Widgets(StringBuilder sb, Transform t, Transform skip, string indent, bool top = true)
    {
        // a popup opened under a panel is shown on its own
        if (!t.gameObject.activeInHierarchy || t == skip || (!top && t.GetComponent<PopupUI>() != null)) return;
        UILabel label = t.GetComponent<UILabel>();
        if (label != null && label.text.Length > 0)
            sb.AppendFormat("{0}{1}: {2}\n", indent, t.name, Regex.Replace(label.text, @"\[[0-9a-fA-F]{6}\]|\[-\]", "").Replace("\n", " "));
        UIButton button = t.GetComponent<UIButton>();
        UISprite sprite = t.GetComponent<UISprite>();
        // A disabled button is marked as such, and its sprite name is printed unless it is the
        // default frame.
        if (button != null) sb.AppendFormat("{0}<{1}{2}{3}>\n", indent, t.name, button.isEnabled ? "" : " disabled",
            sprite == null || sprite.spriteName == "btn_frame_brown" ? "" : " " + sprite.spriteName);
        // A non-button sprite appears only while partly filled, as a percentage: a fill of 0.25
        // prints 25%.
        if (sprite != null && button == null && sprite.fillAmount < 1f) sb.AppendFormat("{0}{1}: {2:0%}\n", indent, t.name, sprite.fillAmount);
        // Children are walked with top set to false, so only the object passed in may itself be a
        // popup.
        for (int i = 0; i < t.childCount; i++) Widgets(sb, t.GetChild(i), skip, indent, false);
    }
}

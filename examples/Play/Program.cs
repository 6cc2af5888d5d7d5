// The start: does the Unity editor's part. It builds the four scenes in code, wires their buttons
// to the scripts, runs frames and turns typed commands into presses, moves, releases, keys and clicks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Play
{
    const float Frame = 1f / 60;
    /// <summary>
    /// Maps each clickable name to its action. Button fills it while a scene is built, and Camera
    /// clears it at the start of every scene builder, so only the current scene's buttons can be
    /// clicked; a later Button with the same name replaces the earlier one.
    /// </summary>
    static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>();
    /// <summary>
    /// The note helper picked by the last press. It is kept across commands so that release ends
    /// the drag on the same note; it is null when the pointer went down on nothing.
    /// </summary>
    static DragDropNoteHelper pressed;

    public static void Main()
    {
        Begin();
        string line;
        // Ends at end of input, or before the next read once Application.Quit has set
        // quitRequested.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(Run(line));
        }
    }

    /// <summary>
    /// Registers the scenes and loads MainMenu.
    /// </summary>
    public static void Begin()
    {
        SceneManager.Register("MainMenu", MainMenu);
        SceneManager.Register("Credits", Credits);
        SceneManager.Register("Classroom", Classroom);
        SceneManager.Register("Result", Result);
        // Cleared so a drag left open by an earlier run cannot be released into the new one.
        pressed = null;
        // LoadScene only records the name and the scene is built at the end of a frame, so one
        // frame is run here to make MainMenu exist before the first command.
        SceneManager.LoadScene("MainMenu");
        Time.RunFrame(Frame);
    }

    /// <summary>
    /// Runs one command and the frames after it, and gives back what it prints.
    /// </summary>
    public static string Run(string command)
    {
        // Empty entries are dropped, so a blank line gives no words, FirstOrDefault yields null
        // and the default case prints the help. Commands that take arguments index them directly,
        // so those arguments must be given.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string output = "";
        // Every command is followed by one frame unless wait sets another count.
        int frames = 1;
        switch (words.FirstOrDefault())
        {
            case "press":
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]));
                // What the pointer goes down on gets the call that its event trigger would make.
                pressed = Nearest();
                // A note whose parent holds the NoteManager is a tray note and starts a drag of
                // itself. Anything else found by Nearest is a pop-out under the canvas and spawns
                // a drag.
                if (pressed != null && pressed.transform.parent.GetComponent<NoteManager>() != null)
                {
                    pressed.OnDragStart();
                }
                else if (pressed != null)
                {
                    pressed.OnSpawnDrag();
                }
                break;
            case "move":
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]));
                break;
            case "release":
                // A release with nothing pressed only clears the state and still runs its frame.
                if (pressed != null)
                {
                    pressed.OnDragEnd();
                }
                pressed = null;
                break;
            case "key":
                // Parse throws on any name that KeyCode does not define. The key reads as down
                // during the frame run after this command.
                Input.Press(Enum.Parse<KeyCode>(words[1]));
                break;
            case "click":
                // Find sees only active objects, so a button under the hidden PauseMenu does
                // nothing until the menu is shown. Names with no registered action are ignored.
                if (GameObject.Find(words[1]) != null && buttons.TryGetValue(words[1], out Action click))
                {
                    click();
                }
                break;
            case "wait":
                // Seconds become frames at 60 per second: wait 2.5 gives 150 frames. Wait 0 gives
                // no frame, and a negative count skips the loop.
                frames = (int)Math.Round(Number(words[1]) * 60);
                break;
            case "look":
                output = Look();
                break;
            default:
                output = "commands: press X Y, move X Y, release, key Escape, click NAME, wait SECONDS, look\n";
                break;
        }
        for (int i = 0; i < frames; i++)
        {
            Time.RunFrame(Frame);
        }
        return output;
    }

    /// <summary>
    /// The invariant culture keeps "1.5" parsing the same on every machine locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static IEnumerable<Transform> Children(string parent)
    {
        GameObject found = GameObject.Find(parent);
        // Only direct children are returned. A parent that is missing or inactive yields an empty
        // sequence.
        return found == null ? new Transform[0] : Enumerable.Range(0, found.transform.childCount).Select(found.transform.GetChild);
    }

    /// <summary>
    /// Plain 2D distance that ignores z. A note at 1100,540 with the pointer at 1160,620 gives
    /// sqrt(3600 + 6400) = 100, which is just within reach.
    /// </summary>
    static double Distance(Transform target) => Math.Sqrt(Math.Pow(target.position.x - Input.mousePosition.x, 2) + Math.Pow(target.position.y - Input.mousePosition.y, 2));

    /// <summary>
    /// The nearest active pop-out or tray note within 100 units of the pointer.
    /// </summary>
    static DragDropNoteHelper Nearest()
    {
        // OrderBy is stable and Concat puts canvas children first, so at equal distance a pop-out
        // wins over a tray note.
        return Children("Canvas-Lormedor").Concat(Children("NoteManager"))
            .Where(t => t.gameObject.activeInHierarchy && t.GetComponent<DragDropNoteHelper>() != null && Distance(t) <= 100)
            .OrderBy(Distance).Select(t => t.GetComponent<DragDropNoteHelper>()).FirstOrDefault();
    }

    /// <summary>
    /// Math.Round rounds halves to even, so 2.5 prints as 2 and 3.5 as 4.
    /// </summary>
    static string Place(Transform target) => $"{Math.Round(target.position.x)} {Math.Round(target.position.y)}";

    /// <summary>
    /// The screen as text.
    /// </summary>
    static string Look()
    {
        StringBuilder screen = new StringBuilder("scene " + SceneManager.activeSceneName + "\n");
        GameObject title = GameObject.Find("Title");
        if (title != null)
        {
            // A title with no texture prints "title " with nothing after it.
            screen.AppendLine("title " + title.GetComponent<RawImage>().texture?.name);
        }
        // Only the Classroom builder makes a Timer, and while it exists TeacherTexture is expected
        // to be found too.
        GameObject timer = GameObject.Find("Timer");
        if (timer != null)
        {
            screen.AppendLine("timer " + timer.GetComponent<Text>().text);
            screen.AppendLine("teacher " + Place(GameObject.Find("TeacherTexture").transform));
        }
        // No canvas child built here carries an Image, so only pop-outs added while playing are
        // listed.
        foreach (Transform popOut in Children("Canvas-Lormedor").Where(t => t.GetComponent<Image>() != null && t.gameObject.activeInHierarchy))
        {
            screen.AppendLine("pop-out " + Place(popOut));
        }
        // Unlike pop-outs, tray notes are listed even when inactive. Each one needs a RawImage and
        // a child named Text, and a zero alpha marks it as faded.
        foreach (Transform note in Children("NoteManager"))
        {
            bool faded = note.GetComponent<RawImage>().color.a == 0;
            screen.AppendLine("note " + Place(note) + " \"" + note.Find("Text").GetComponent<Text>().text + "\"" + (faded ? " faded" : ""));
        }
        // The query is lazy and runs twice, once for Any and again for Join.
        IEnumerable<string> shining = Children("StudentTexture").Where(t => t.GetComponent<PictureShining>() != null && t.GetComponent<PictureShining>().shining).Select(t => t.gameObject.name);
        if (shining.Any())
        {
            screen.AppendLine("shining " + string.Join(" ", shining));
        }
        // In Classroom only Student13 carries EmoteAnimation, so at most that seat is listed.
        foreach (Transform emote in Children("StudentTexture").Where(t => t.GetComponent<EmoteAnimation>() != null && t.GetComponent<RawImage>().texture != null))
        {
            screen.AppendLine("emote " + Place(emote) + " " + emote.GetComponent<RawImage>().texture.name);
        }
        // Find ignores inactive objects, so this line appears only while the menu is shown.
        if (GameObject.Find("PauseMenu") != null)
        {
            screen.AppendLine("paused: Resume, Restart, Quit");
        }
        // Title_Cupid exists only in the Result scene.
        GameObject result = GameObject.Find("Title_Cupid");
        if (result != null)
        {
            GameObject emoji = GameObject.Find("emoji");
            // Each label is the part before the underscore, so "deliver_num" holding "3" prints as
            // "deliver 3".
            screen.AppendLine(string.Join(" ", new[] { "deliver_num", "mess_num", "teacher_num", "kept_num" }.Select(n => n.Split('_')[0] + " " + GameObject.Find(n).GetComponent<Text>().text)));
            screen.AppendLine("title " + result.GetComponent<Text>().text);
            screen.AppendLine("emoji " + (emoji == null ? "none" : emoji.GetComponent<RawImage>().texture?.name));
        }
        return screen.ToString();
    }

    /// <summary>
    /// x and y are world coordinates even under a parent, because SetParent keeps the world
    /// position and the position is set afterwards.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, params Type[] components)
    {
        GameObject made = new GameObject(name, components);
        made.transform.SetParent(parent);
        made.transform.position = new Vector3(x, y);
        return made;
    }

    static void Area(string name, Transform parent, float x, float y, float width, float height)
    {
        // Passing RectTransform to the constructor makes the object's transform a rect, here width
        // by height and centred on x,y.
        Make(name, parent, x, y, typeof(RectTransform)).GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
    }

    static void Button(string name, Transform parent, float y, Action click)
    {
        // Every button is a Text at x 960 that shows its own name; the same name is the key typed
        // after click.
        Make(name, parent, 960, y, typeof(Text)).GetComponent<Text>().text = name;
        buttons[name] = click;
    }

    /// <summary>
    /// Every scene has a Main Camera with SwitchScene and its curtain.
    /// </summary>
    static SwitchScene Camera()
    {
        // Each scene builder calls this first, which drops the buttons of the scene before.
        buttons.Clear();
        SwitchScene camera = new GameObject("Main Camera", typeof(SwitchScene)).GetComponent<SwitchScene>();
        camera.curtain = Make("Curtain", camera.transform, 960, 540, typeof(RawImage));
        return camera;
    }

    static void MainMenu()
    {
        SwitchScene camera = Camera();
        Make("Title", null, 960, 700, typeof(RawImage), typeof(StartAnime));
        // The tag is set before Music wakes, as a scene file would have it.
        GameObject music = new GameObject("Music") { tag = "Music" };
        music.AddComponent<Music>();
        Button("Play", null, 400, () => camera.switchCertainScene("Classroom"));
        // The method is bound to the CreditsScene instance added on this line.
        Button("Credits", null, 300, camera.gameObject.AddComponent<CreditsScene>().CreditScene);
    }

    static void Credits()
    {
        SwitchScene camera = Camera();
        Make("Names", null, 960, 600, typeof(Text)).GetComponent<Text>().text = "Credits";
        Button("Back", null, 200, camera.gameObject.AddComponent<BackButton>().MainMenu);
    }

    static void Classroom()
    {
        Camera();
        Make("Directional Light", null, 0, 0, typeof(Light));
        Transform canvas = Make("Canvas-Lormedor", null, 960, 540, typeof(PauseGame)).transform;
        Transform students = Make("StudentTexture", canvas, 960, 540).transform;
        Transform seats = Make("StudentTargetArea", canvas, 960, 540).transform;
        // Seat N = 5r + c + 1 sits in row r, column c.
        for (int n = 1; n <= 25; n++)
        {
            // Worked example: n = 13 gives column 12 % 5 = 2 and row 12 / 5 = 2, so x = 600 and y
            // = 500. n = 1 sits at 200,820 and n = 25 at 1000,180.
            float x = 200 + 200 * ((n - 1) % 5), y = 820 - 160 * ((n - 1) / 5);
            GameObject student = Make("Student" + n, students, x, y, typeof(RawImage), typeof(PictureShining));
            if (n == 13)
            {
                student.AddComponent<EmoteAnimation>();
            }
            // Each seat area has the same name and centre as its student, with a 180 by 140 rect.
            Area("Student" + n, seats, x, y, 180, 140);
        }
        Make("TeacherTexture", canvas, 735, 980, typeof(RawImage));
        Make("NoteManager", canvas, 1100, 540, typeof(NoteManager));
        Transform tray = Make("NoteTargetArea", canvas, 1580, 540).transform;
        for (int i = 0; i < 4; i++)
        {
            // Tray slots are named "0" to "3" and sit at y 805, 630, 455 and 280.
            Area(i.ToString(), tray, 1580, 805 - 175 * i, 300, 170);
        }
        Area("TeacherTargetArea", canvas, 735, 980, 500, 140);
        // The timer is set after AddComponent has sent Awake but before the next frame sends
        // Start.
        Make("Timer", canvas, 960, 1050, typeof(Text), typeof(TimeCountDown)).GetComponent<TimeCountDown>().timer = 120;
        Make("StudentManager", canvas, 960, 540, typeof(StudentManager));
        GameObject menu = Make("PauseMenu", canvas, 960, 540);
        PauseGame pause = canvas.GetComponent<PauseGame>();
        // The field named canvas receives the pause menu, not the canvas.
        pause.canvas = menu.transform;
        Button("Resume", menu.transform, 600, pause.Pause);
        Button("Restart", menu.transform, 500, pause.Restart);
        Button("Quit", menu.transform, 400, pause.QuitRequest);
        // The menu is hidden only after its buttons exist. From here on Find, and so click and
        // look, miss the menu and its children until it is activated again.
        menu.SetActive(false);
    }

    static void Result()
    {
        SwitchScene camera = Camera();
        Transform canvas = Make("Canvas", null, 960, 540).transform;
        string[] texts = { "deliver_num", "mess_num", "teacher_num", "kept_num", "Title_Cupid" };
        for (int i = 0; i < texts.Length; i++)
        {
            // The five texts stack at x 1200 from y 800 down to 400.
            Make(texts[i], canvas, 1200, 800 - 100 * i, typeof(Text));
        }
        Make("emoji", canvas, 600, 540, typeof(RawImage));
        // Added last, so when its Awake runs every text and the emoji can already be found.
        canvas.gameObject.AddComponent<ResultScene>();
        Button("Back", null, 200, camera.gameObject.AddComponent<BackButton>().MainMenu);
    }
}

/*
 * Runs the game from a console: Main reads the options, Start configures Application and loads the
 * splash scene, and each input line becomes a command that sets the static Input fields and steps
 * the host. Frame is the one place that steps EngineHost and then clears the one-frame input, so
 * every simulated press ends in it. Settle keeps stepping after a scene load before the next
 * command reads anything. Touch and mouse input are told apart by Application.isMobilePlatform.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: does the engine's part for the game's scripts. It builds each scene in code, steps
/// the player loop and feeds the player's input from typed commands (see README).
/// </summary>
public static class Program
{
    public static void Main(string[] Args)
    {
        bool Mobile = Args.Contains("--mobile");
        int DataAt = Array.IndexOf(Args, "--data");
        // --data takes the following argument as the save folder; without it data goes to a
        // BaseDefence folder under local application data.
        string Data = DataAt >= 0 ? Args[DataAt + 1] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BaseDefence");
        Start(Data, Mobile);

        string Line;
        // Ends on quit or at end of input, when ReadLine returns null.
        while (!EngineHost.QuitRequested && (Line = Console.ReadLine()) != null)
        {
            string[] Words = Line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (Words.Length == 0)
            {
                continue;
            }
            // Missing values throw IndexOutOfRangeException and non-numbers FormatException; only
            // these two print the usage line, e.g. for "tap 3" or "drag 0 1 2 x".
            try
            {
                Command(Words[0], Words.Skip(1).ToArray());
            }
            catch (Exception Error) when (Error is FormatException || Error is IndexOutOfRangeException)
            {
                Console.WriteLine("Usage: " + Words[0] + " needs its numbers (see README)");
            }
        }
    }

    public static void Start(string Data, bool Mobile)
    {
        Directory.CreateDirectory(Data);
        Application.persistentDataPath = Data;
        Application.isEditor = !Mobile;
        Application.isMobilePlatform = Mobile;
        // Desktop runs are reported as the Linux editor, mobile ones as Android.
        Application.platform = Mobile ? RuntimePlatform.Android : RuntimePlatform.LinuxEditor;
        Time.timeScale = 1;
        EngineHost.QuitRequested = false;
        // Set before LoadScene, so the splash scene is built by Scenes.Build.
        EngineHost.SceneBuilder = Scenes.Build;
        EngineHost.LoadScene("Splash");
        Settle();
    }

    // A scene that was just loaded gets its first frame, so its Start has run.
    static void Settle()
    {
        while (EngineHost.SceneJustLoaded)
        {
            Frame();
        }
    }

    public static void Command(string Name, string[] Values)
    {
        // Parses with the invariant culture so 1.5 reads the same in every locale; anything else
        // becomes NaN, which is an error except for click and key, whose argument is a name.
        float[] N = Values.Select(v => float.TryParse(v, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        if (Name != "click" && Name != "key" && N.Any(float.IsNaN))
        {
            throw new FormatException();
        }
        switch (Name)
        {
            case "wait":
                EngineHost.Run(N[0]);
                Settle();
                break;
            case "click":
                Click(Values[0]);
                break;
            case "tap":
                // A tap is a one-step drag: with Steps 1 the move loop never runs, so Steps - 1 is
                // never used as a divisor.
                Drag(Screen(N[0], N[1]), Screen(N[0], N[1]), 1);
                break;
            case "drag":
                // Coordinates are world units, turned into screen points through the main camera.
                Drag(Screen(N[0], N[1]), Screen(N[2], N[3]), 10);
                break;
            case "scroll":
                Input.Scroll = N[0];
                Frame();
                break;
            case "pinch":
                Pinch(N[0]);
                break;
            case "key":
                Input.KeysDown.Add(Values[0]);
                Frame();
                break;
            case "show":
                Show();
                break;
            case "quit":
                EngineHost.QuitRequested = true;
                break;
            default:
                Console.WriteLine("Unknown command: " + Name);
                break;
        }
    }

    static Vector2 Screen(float X, float Y) => Camera.main.WorldToScreenPoint(new Vector3(X, Y, 0));

    // Runs one frame with the input set, then clears it.
    static void Frame()
    {
        EngineHost.Step();
        // Mouse position is left as it is; only held, up, scroll, keys and touches last one frame.
        Input.MouseHeld = Input.MouseUp = false;
        Input.Scroll = 0;
        Input.KeysDown.Clear();
        Input.Touches.Clear();
    }

    // On a phone the pointer stays where the last touch was after the finger is lifted.
    static void Point(Vector2 At, TouchPhase Phase)
    {
        Input.mousePosition = At;
        if (Application.isMobilePlatform)
        {
            Input.Touches.Add(new Touch { position = At, phase = Phase });
        }
        else
        {
            // On desktop the button counts as held through Began and Moved, and as released only
            // in the Ended frame.
            Input.MouseHeld = Phase != TouchPhase.Ended;
            Input.MouseUp = Phase == TouchPhase.Ended;
        }
        Frame();
    }

    // Presses at From, moves to To over Steps frames and releases there; the player's hand then
    // rests for a few frames.
    static void Drag(Vector2 From, Vector2 To, int Steps)
    {
        Point(From, TouchPhase.Began);
        for (int i = 1; i < Steps; i++)
        {
            // With 10 steps, i runs 1 to 9 at fractions i / 9, so the last move already reaches To
            // before the Ended frame.
            Point(From + (To - From) * ((float)i / (Steps - 1)), TouchPhase.Moved);
        }
        Point(To, TouchPhase.Ended);
        // The rest frames stop early if the release loaded a scene.
        for (int i = 0; i < 6 && !EngineHost.SceneJustLoaded; i++)
        {
            Frame();
        }
        Settle();
    }

    static void Pinch(float Distance)
    {
        Vector2 Middle = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        for (int i = 0; i <= 10; i++)
        {
            // Two fingers start 100 pixels either side of the screen centre and move apart by
            // Distance / 2 each over 11 frames, ending 200 + Distance apart; a negative Distance
            // pinches in.
            Vector2 Apart = new Vector2(100 + Distance / 2 * i / 10, 0);
            Input.Touches.Add(new Touch { position = Middle - Apart, phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved });
            Input.Touches.Add(new Touch { fingerId = 1, position = Middle + Apart, phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved });
            Frame();
        }
    }

    public static void Click(string Name)
    {
        // Takes the first scene object with this name that has a Button.
        Button Target = EngineHost.SceneObjects.Where(o => o.name == Name).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (Target == null)
        {
            Console.WriteLine("No button " + Name);
        }
        else if (!Target.gameObject.activeInHierarchy || !Target.interactable)
        {
            Console.WriteLine(Name + " can't be pressed");
        }
        else
        {
            Target.onClick.Invoke();
            Frame();
            Settle();
        }
    }

    static void Show()
    {
        foreach (Text Label in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            Console.WriteLine("Text " + Label.name + ": " + Label.text);
        }
        foreach (Button Press in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            Console.WriteLine("Button " + Press.name + (Press.interactable ? "" : " (can't be pressed)"));
        }
        foreach (IGrouping<string, GameObject> Tag in EngineHost.SceneObjects.Where(o => o.activeInHierarchy && o.tag != "Untagged").GroupBy(o => o.tag))
        {
            Console.WriteLine("Tag " + Tag.Key + ": " + Tag.Count());
        }
    }
}

using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the game and plays it from commands on standard input, printing the screen after each:
/// tap X Y, tap TEXT (the centre of the last frame's control with that text), tilt X Y, wait S
/// (seconds of frames of 0.02 s).
/// </summary>
public static class Program {
    public static void Main() {
        Scene.Load();
        Engine.Frame();
        Console.WriteLine(Show());
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            Command(line);
            Console.WriteLine(Show());
        }
    }

    public static void Command(string line) {
        string[] words = line.Trim().Split(' ');
        float x, y;
        switch (words[0]) {
            case "tap":
                if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) {
                    Engine.Tap(x, y);
                } else {
                    string text = line.Trim().Substring(3).Trim();
                    GUI.Control control = GUI.drawn.FirstOrDefault(drawn => drawn.text.Trim() == text);
                    if (control == null) {
                        Console.Error.WriteLine("no control reads \"" + text + "\"");
                        return;
                    }
                    Engine.Tap(control.rect.x + control.rect.width / 2, control.rect.y + control.rect.height / 2);
                }
                // The frame that takes the tap draws the screen it was on; the next draws what it led to.
                Engine.Frame();
                Engine.Frame();
                break;
            case "tilt":
                Input.acceleration = new Vector3(Number(words[1]), Number(words[2]), 0);
                break;
            case "wait":
                for (int frame = (int)Math.Round(Number(words[1]) / Engine.step); frame > 0; frame--) {
                    Engine.Frame();
                }
                break;
            default:
                Console.Error.WriteLine("commands: tap X Y, tap TEXT, tilt X Y, wait S");
                break;
        }
    }

    /// <summary>
    /// A line a control of the last frame, the clips playing, then where each live hero stands.
    /// </summary>
    public static string Show() {
        string screen = string.Concat(GUI.drawn.Select(control => control.kind + " \"" + control.text.Replace("\n", "\\n") + "\" "
            + Format(control.rect.x) + "," + Format(control.rect.y) + " " + Format(control.rect.width) + "x" + Format(control.rect.height) + "\n"));
        screen += "audio: " + string.Join(" ", Engine.Live<AudioSource>().Where(source => source.isPlaying).Select(source => source.clip.name));
        foreach (Hero hero in Engine.Live<Hero>()) {
            screen += "\nhero: " + Format(hero.transform.position.x) + "," + Format(hero.transform.position.y);
        }
        return screen;
    }

    private static float Number(string word) {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static string Format(float number) {
        return number.ToString("0.##", CultureInfo.InvariantCulture);
    }
}

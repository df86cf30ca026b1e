// The example start: builds the scene, loads it, then plays the player's input from standard
// input, one command a line (tap NAME, swipe NAME DX DY, wait SECONDS, show). PlayerPrefs are kept
// in the folder given by --prefs DIR or the PLAYERPREFS_DIR variable.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] _args)
    {
        // Under the invariant culture, wait and swipe numbers parse with a dot, as in "0.5",
        // whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        int _prefs = Array.IndexOf(_args, "--prefs");
        // --prefs takes effect only when a folder follows it; a trailing --prefs is ignored.
        if (_prefs >= 0 && _prefs + 1 < _args.Length)
        {
            PlayerPrefs.folder = _args[_prefs + 1];
        }

        // The scene has to exist before Engine.Load wakes it.
        Scene.Build();
        Engine.Load();

        string _line;
        while ((_line = Console.ReadLine()) != null)
        {
            string[] _words = _line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped unechoed. Every other line is
            // echoed with "> " before it runs, so each command's output follows it.
            if (_words.Length == 0 || _words[0].StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + _line.Trim());
            Run(_words);
        }
    }

    private static void Run(string[] _words)
    {
        // _dx and _dy start at 0 because the parses below may not run, and C# requires them
        // assigned before Engine.Swipe.
        float _seconds, _dx = 0, _dy = 0;
        switch (_words[0])
        {
            case "wait":
                // wait needs exactly one number; anything else falls through to the
                // unknown-command message.
                if (_words.Length == 2 && float.TryParse(_words[1], out _seconds))
                {
                    Engine.Wait(_seconds);
                    return;
                }
                break;
            case "show":
                // Only root objects holding a Canvas or a Camera are printed, and the engine then
                // steps once.
                foreach (GameObject _root in Engine.Roots.Where(_root => _root.GetComponent<Canvas>() != null || _root.GetComponent<Camera>() != null))
                {
                    Show(_root, 0);
                }
                Engine.Step();
                return;
            case "tap":
            case "swipe":
                // tap needs a name and ignores further words; swipe needs a name and exactly two
                // numbers. Bad input reaches the unknown-command message, while a name that is not
                // found gets its own message.
                if (_words.Length < 2 || (_words[0] == "swipe" && (_words.Length != 4 || !float.TryParse(_words[2], out _dx) || !float.TryParse(_words[3], out _dy))))
                {
                    break;
                }
                GameObject _target = Engine.Find(_words[1]);
                if (_target == null)
                {
                    Console.WriteLine("no active object named " + _words[1]);
                    return;
                }
                if (_words[0] == "tap")
                {
                    Engine.Tap(_target);
                }
                else
                {
                    Engine.Swipe(_target, _dx, _dy);
                }
                return;
        }
        Console.WriteLine("unknown command: " + string.Join(" ", _words));
    }

    /// <summary>
    /// The screen as text: each active object under its parent, with its text, its sprite and
    /// whether its button can be pressed.
    /// </summary>
    private static void Show(GameObject _go, int _depth)
    {
        // activeSelf is the object's own flag, so an inactive object leaves its whole subtree out
        // of the print.
        if (!_go.activeSelf)
        {
            return;
        }
        // Two spaces per level: the Play button under MainMenu under Canvas prints as "    Play
        // (button)", with its Text child one level deeper.
        string _line = new string(' ', _depth * 2) + _go.name;
        Text _text = _go.GetComponent<Text>();
        if (_text != null && !string.IsNullOrEmpty(_text.text))
        {
            _line += " \"" + _text.text + "\"";
        }
        // An Image's sprite is preferred over a SpriteRenderer's.
        Sprite _sprite = _go.GetComponent<Image>() != null ? _go.GetComponent<Image>().sprite : _go.GetComponent<SpriteRenderer>() != null ? _go.GetComponent<SpriteRenderer>().sprite : null;
        if (_sprite != null)
        {
            _line += " [" + _sprite.name + "]";
        }
        Button _button = _go.GetComponent<Button>();
        if (_button != null)
        {
            _line += _button.interactable ? " (button)" : " (button, locked)";
        }
        Console.WriteLine(_line);
        for (int i = 0; i < _go.transform.childCount; i++)
        {
            Show(_go.transform.GetChild(i).gameObject, _depth + 1);
        }
    }
}

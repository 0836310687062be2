using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Does the host's part: loads the Title scene, then runs frames on typed input.</summary>
public static class Program
{
    const string Format = "format: FRAMES [Axis=value ...] [Button ...], for example: 50 Horizontal=1, 1 Jump, 30 Ball Horizontal=-1";

    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        SceneManager.LoadScene("Title");
        Engine.RunFrame();
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(Play(line) ? Scenes.Status() : Format);
    }

    /// <summary>Holds the line's axes and buttons (all others at 0 and released) for its frames and runs
    /// them; false, running nothing, when the line does not start with a number.</summary>
    public static bool Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || !int.TryParse(words[0], out int frames)) return false;
        Input.axes.Clear();
        Input.buttons.Clear();
        foreach (var word in words.Skip(1))
        {
            var pair = word.Split('=');
            if (pair.Length == 2 && float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                Input.axes[pair[0]] = value;
            else
                Input.buttons.Add(word);
        }
        for (int i = 0; i < frames; i++) Engine.RunFrame();
        return true;
    }
}

// The start: does the Unity player's part. It loads MainMenu, then reads commands from standard input,
// one a line (see README.md), runs frames and prints what the screen would show.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Scenes.Register();
SceneManager.LoadScene("MainMenu");
Host.Frame();

string line;
while ((line = Console.ReadLine()) != null) {
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var command = words.Length == 2 ? words[0] : "";
    if ((command == "down" || command == "up") && Enum.TryParse(words[1], out KeyCode key)) {
        Host.QueueKey(key, command == "down");
    } else if (command == "click") {
        EventSystem.clicks.Enqueue(words[1]);
    } else if (command == "wait" && int.TryParse(words[1], out int frames)) {
        for (int i = 0; i < frames && !Host.HasQuit; i++) {
            Host.Frame();
        }
        if (Host.HasQuit) {
            Console.WriteLine("quit");
            return;
        }
        Console.WriteLine($"scene {Host.SceneName} at {Number(Time.time)} s");
        foreach (var o in Host.Objects.Where(o => o.activeInHierarchy)) {
            var p = o.transform.position;
            var camera = o.GetComponent<Camera>();
            var text = o.GetComponent<Text>();
            Console.WriteLine($"  {o.name} ({Number(p.x)}, {Number(p.y)}, {Number(p.z)})"
                + (camera != null && camera.enabled ? " camera" : "") + (text != null && text.enabled ? ": " + text.text : ""));
        }
    } else {
        Console.WriteLine("no command: " + line);
    }
}

// Two decimals, with no minus sign on a value that rounds to zero.
static string Number(float value) => (Math.Round(value, 2) + 0.0).ToString("0.00", CultureInfo.InvariantCulture);

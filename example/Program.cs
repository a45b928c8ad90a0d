// The start: does the Unity editor's and player's part for the game in src/, on the stand-in in
// stubs/. It builds the scenes, fills Main from the game file named as its argument, and turns
// typed commands into frames, printing what the screen shows after each.
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

GameStart.Load(args[0]);
Console.WriteLine(GameStart.Shown() + "\n");
for (string line; !Application.quit && (line = Console.ReadLine()) != null;)
{
    GameStart.Command(line);
    Console.WriteLine(GameStart.Shown() + "\n");
}

public static class GameStart
{
    // The start scene: Main with its sound, filled as the Inspector would, then its first frame.
    public static void Load(string gameFile)
    {
        Player.Reset();
        SceneManager.scenes["Box"] = BuildBox;
        GameObject obj = new GameObject("Main");
        Main main = obj.AddComponent<Main>();
        main.audioSource = obj.AddComponent<AudioSource>();
        main.openLockSound = new AudioClip { name = "open lock" };
        main.wrongSound = new AudioClip { name = "wrong" };
        main.fallingSound = new AudioClip { name = "falling" };
        main.gameName = Path.GetFileNameWithoutExtension(gameFile);
        using (FileStream stream = File.OpenRead(gameFile))
        {
            main.locks = (LockInfo[])new XmlSerializer(typeof(LockInfo[])).Deserialize(stream);
        }
        Player.Frame();
    }

    // A camera, the scene's script, the lid and five lock slots of five dials with two arrows each.
    static void BuildBox()
    {
        new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0, 1, -2);
        new GameObject("Scene").AddComponent<SceneScript>();
        GameObject lid = new GameObject("Lid");
        lid.tag = "Lid";
        lid.AddComponent<OpenBox>();
        for (int s = 0; s < 5; s++)
        {
            GameObject slot = new GameObject("Lock" + s);
            slot.transform.position = new Vector3(s * .3f - .6f, .5f, -.5f);
            slot.transform.forward = new Vector3(0, 0, -1);
            Unlock unlock = slot.AddComponent<Unlock>();
            unlock.lockingMech = Child(slot, "Mech").transform;
            unlock.lockText = Child(slot, "Text").AddComponent<TextMeshPro>();
            unlock.codes = new GameObject[5];
            for (int d = 0; d < 5; d++)
            {
                GameObject dial = unlock.codes[d] = Child(slot, "Dial" + d);
                CodeScript code = dial.AddComponent<CodeScript>();
                code.text = dial.AddComponent<TextMeshPro>();
                Child(dial, "Up").AddComponent<ArrowScript>().up = true;
                Child(dial, "Down").AddComponent<ArrowScript>();
            }
        }
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(parent.name + name);
        child.transform.parent = parent.transform;
        return child;
    }

    // click and press take a frame and one more, so that the screen shows what they did.
    public static void Command(string line)
    {
        string[] words = (line.Trim() + " ").Split(' ', 2);
        string arg = words[1].Trim();
        GameObject clicked = words[0] == "click" ? GameObject.Find(arg) : null;
        if (clicked != null)
        {
            Player.Frame(clicked: clicked);
        }
        else if (words[0] == "press")
        {
            Player.Frame(pressed: arg);
        }
        else if (words[0] == "key" && Enum.TryParse(arg, out KeyCode key))
        {
            Player.Frame(key: key);
        }
        else if (words[0] == "wait" && int.TryParse(arg, out int frames) && frames > 0)
        {
            for (int i = 0; i < frames; i++)
            {
                Player.Frame();
            }
            return;
        }
        else
        {
            Console.WriteLine("commands: click NAME, press LABEL, key Escape, wait N");
            return;
        }
        Player.Frame();
    }

    // The labels and buttons of the last frame, each once, then each active text by its object's name.
    public static string Shown()
    {
        return string.Join("\n", GUI.drawn.Distinct().Concat(UnityEngine.Object.FindObjectsOfType<TextMeshPro>()
            .Select(text => text.name + ": " + text.text.Replace("\n", " "))));
    }
}

/*
 * Keeps a game's lock list and sounds on an object that outlives scene loads, along with a list of
 * per-game progress records stored as XML under the persistent data path. Awake needs gameName and
 * locks to be set first. It reads that file, finds or adds this game's record, marks the object to
 * be kept and loads the Box scene. SavePastGames writes the whole list back. Escape sets
 * wantsToQuit, and OnGUI then offers Quit and Cancel.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's lasting object: holds the game's locks and sounds, and loads and saves the progress
/// of past games.
/// </summary>
public class Main : MonoBehaviour
{
    public static Main singleton;

    public string gameName;
    public LockInfo[] locks;
    public int firstLock = 0;

    public List<GameInfo> pastGames;
    public GameInfo currentGameInfo;

    public AudioSource audioSource;
    public AudioClip openLockSound;
    public AudioClip wrongSound;
    public AudioClip fallingSound;

    public bool wantsToQuit = false;
    public bool switchingBoxes = false;

    private static XmlSerializer serializer = new XmlSerializer(typeof(List<GameInfo>));

    void Awake()
    {
        singleton = this;
        pastGames = new List<GameInfo>();
        if (File.Exists(SavePath()))
        {
            using (FileStream stream = File.OpenRead(SavePath()))
            {
                pastGames = (List<GameInfo>)serializer.Deserialize(stream);
            }
        }
        // Matching is by name only, and the first record with this name wins. With no match, a new
        // all-false record sized to locks is added to the list, so the next save stores it too.
        currentGameInfo = pastGames.Find(game => game.name == gameName);
        if (currentGameInfo == null)
        {
            currentGameInfo = new GameInfo();
            currentGameInfo.name = gameName;
            currentGameInfo.unlocked = new bool[locks.Length];
            pastGames.Add(currentGameInfo);
        }
        // The object is kept so that it, and the progress it holds, survives LoadScene, which
        // replaces the rest of the scene.
        DontDestroyOnLoad(gameObject);
        SceneManager.LoadScene("Box");
    }

    public void SavePastGames()
    {
        // The folder is made first because File.Create fails when it is missing.
        Directory.CreateDirectory(Application.persistentDataPath);
        using (FileStream stream = File.Create(SavePath()))
        {
            serializer.Serialize(stream, pastGames);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            wantsToQuit = true;
        }
    }

    void OnGUI()
    {
        if (wantsToQuit)
        {
            if (GUI.Button(new Rect(ScaleXValue(280), ScaleYValue(300), ScaleXValue(180), ScaleYValue(50)), "Quit"))
            {
                Application.Quit();
            }
            if (GUI.Button(new Rect(ScaleXValue(500), ScaleYValue(300), ScaleXValue(180), ScaleYValue(50)), "Cancel"))
            {
                wantsToQuit = false;
            }
        }
    }

    private static string SavePath()
    {
        return Path.Combine(Application.persistentDataPath, "pastGames.xml");
    }

    // Design units are those of a 960 by 640 screen.
    public static int ScaleXValue(float x)
    {
        // For example, on a 1920 by 1280 screen, 280 gives 560; the cast drops any fraction.
        return (int)(x * Screen.width / 960);
    }

    public static int ScaleYValue(float y)
    {
        return (int)(y * Screen.height / 640);
    }
}

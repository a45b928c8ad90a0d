using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The lid's script. OpenLid raises the lid over 60 frames, then the next box comes while locks are
/// left; after the game's last lock the box stays open.
/// </summary>
public class OpenBox : MonoBehaviour
{
    private int openingCounter = 0;

    void Start()
    {
        // A box whose locks were all solved in the saved game opens at once.
        if (FindObjectsOfType<Unlock>().Length == 0)
        {
            OpenLid();
        }
    }

    public void OpenLid()
    {
        Main.singleton.switchingBoxes = true;
        openingCounter = 60;
    }

    void Update()
    {
        if (openingCounter > 0)
        {
            openingCounter--;
            Vector3 temp = transform.position;
            temp.y += Time.deltaTime;
            transform.position = temp;
            if (openingCounter == 0)
            {
                Main.singleton.switchingBoxes = false;
                if (Main.singleton.firstLock < Main.singleton.locks.Length)
                {
                    SceneManager.LoadScene("Box");
                }
            }
        }
    }
}

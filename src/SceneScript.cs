/*
 * Fills the box's lock slots from Main.locks when the scene starts. Filling begins at
 * Main.firstLock, and the method advances Main.firstLock so that the next call picks up where this
 * box stopped.
 */
using UnityEngine;
using TMPro;

public class SceneScript : MonoBehaviour
{
    private void Start()
    {
        setupLocks();
    }

    /// <summary>
    /// Fills slot i with entry firstLock + i. A dependent lock may only take slot 0; if one turns
    /// up later, the box ends there. For example, with firstLock 3 and entry 5 dependent, slots 0
    /// and 1 get entries 3 and 4, and slots 2 to 4 are destroyed. Main.firstLock becomes 5, so the
    /// dependent lock opens the next box.
    /// </summary>
    public void setupLocks()
    {
        Main main = FindObjectOfType<Main>();
        Unlock[] slots = FindObjectsOfType<Unlock>();
        // Slots are indexed 0 to 4 below, so fewer than five leaves everything unset.
        if (slots.Length < 5)
        {
            return;
        }
        bool boxEnded = false;
        int firstLock = main.firstLock;
        for (int i = 0; i < 5; i++)
        {
            if (firstLock + i >= main.locks.Length || boxEnded)
            {
                Destroy(slots[i].gameObject);
            }
            else
            {
                Unlock unlock = slots[i];
                LockInfo lockInfo = main.locks[i + firstLock];
                if (lockInfo.dependent)
                {
                    if (i == 0)
                    {
                        unlock.SetLockInfo(lockInfo);
                        main.firstLock = i + firstLock + 1;
                    }
                    else
                    {
                        Destroy(slots[i].gameObject);
                        main.firstLock = i + firstLock;
                        boxEnded = true;
                    }
                }
                else
                {
                    unlock.SetLockInfo(lockInfo);
                    main.firstLock = i + firstLock + 1;
                }
                // Entries already marked unlocked in the saved game still advance firstLock, but
                // their slot is removed.
                if (main.currentGameInfo.unlocked[firstLock + i])
                {
                    Destroy(slots[i].gameObject);
                }
            }
        }
    }

    private void Update()
    {

    }
}

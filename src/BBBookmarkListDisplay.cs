/*
 * Shows one bookmark row per save game name, stacked downwards, with a note label below them. The
 * list is rebuilt when BBUpdateBookmarks is posted and 0.2 seconds after late load. Each rebuild
 * destroys the previous rows and restarts placement at zero. The note text depends on whether the
 * character has bookmarks and whether an unlimited-bookmarks item is held.
 */
using System;
using UnityEngine;

public class BBBookmarkListDisplay : MonoBehaviour
{
    /// <summary>
    /// Running local position of the next row; it moves down by spacing after each row.
    /// </summary>
    Vector3 placement;
    public GameObject bookmarkPrefab;

    /// <summary>
    /// Rows created by the last rebuild, destroyed at the start of the next one.
    /// </summary>
    BBArrayList bookmarks = new BBArrayList();
    public BBUILabelContent note;

    public float spacing = 65;


    // Use this for initialization
    public void Start()
    {
        BBNotificationServer.instance.registerForLateLoad(gameObject);
        // The notification name matches the method BBUpdateBookmarks below.
        BBNotificationServer.instance.addObserver(gameObject, "BBUpdateBookmarks");
    }

    public void BBUpdateBookmarks()
    {
        updateDisplay();
    }

    public void lateLoad()
    {
        Invoke("updateDisplay", 0.2f);
    }

    public void updateDisplay()
    {
        Debug.Log("UPDATE BOOKMARK DISPLAY");

        foreach (GameObject book in bookmarks)
        {
            Destroy(book);
        }
        bookmarks.Clear();
        placement = Vector3.zero;

        BBArrayList allBookmarks = BBGameController.instance.saveGameController.saveGameNames();

        // Three cases: with no bookmarks the note shows the empty message; without the unlimited
        // item it shows the note plus the remaining count; otherwise the note text is left
        // unchanged.
        if (!BBGameController.instance.character.hasBookmarks())
        {
            note.setLabelContentKey("bookmarks empty");
        }
        else if(BBGameController.instance.character.inventoryItemQuantity("canHaveUnlimitedBookmarks") == 0)
        {
            note.setLabelContentKey("bookmarks note");

            int numBmk = PlayerPrefs.GetInt("BBUnusedBookmarkCount", 0);
            string remainingBmkStr = BBConfigManager.instance.stringForKey("bookmarks remaining").Replace("<insert>", "" + numBmk);
            // Exactly one remaining uses the singular string; a count of 3 fills "<insert>" in the
            // plural string with "3".
            if (numBmk == 1)
            {
                remainingBmkStr = BBConfigManager.instance.stringForKey("bookmarks remaining singular").Replace("<insert>", "" + numBmk);
            }

            note.appendContent("\n" + remainingBmkStr);
        }


        foreach (string bmk in allBookmarks)
        {
            Debug.Log("UPDATE BOOKMARK DISPLAY " + bmk);
            GameObject bookmark = NGUITools.AddChild(gameObject, bookmarkPrefab);

            BBBookmarkItemDisplay bmd = bookmark.GetComponent<BBBookmarkItemDisplay>();
            bmd.setBookmark(bmk);

            bookmark.transform.parent = transform;
            bookmark.transform.localPosition = placement;

            bookmark.transform.localScale = Vector3.one;

            bookmarks.Add(bookmark); 

            placement.y -= spacing;
        }

        // Leaves one extra gap before the note: with spacing 65 and two rows at 0 and -65, the
        // note sits at -195.
        placement.y -= spacing;

        note.transform.localPosition = placement;
    }
}

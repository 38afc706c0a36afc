/*
 * One row of the bookmark list: it shows a save name and, when pressed, asks for confirmation in
 * the shared popup panel. The yes button calls doUseBookmark on this object, which closes settings
 * and runs a fade through the SimpleFader. During the fade the saved game is loaded and the layout
 * is rebuilt for the restored section.
 */
using System;
using UnityEngine;

public class BBBookmarkItemDisplay : MonoBehaviour
{
    public string bookmarkName;
    public UILabel label;
    public BBSimpleFader theFader;

    public void setBookmark(string name)
    {
        label.text = name;
        bookmarkName = name;
    }

    void buttonDidPress()
    {
        string confirmStr = BBConfigManager.instance.stringForKey("use item");
        // The localized prompt carries an "<insert>" placeholder that becomes the bookmark name.
        confirmStr = confirmStr.Replace("<insert>", bookmarkName);
        GWPopupPanel.sharedPopupPanel.setPopupContents(confirmStr);

        GWPopupPanel.sharedPopupPanel.buttonCount = 2;
        GWPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("use item yes"));
        // Popup actions are method names on this GameObject, so doUseBookmark must keep this exact
        // name.
        GWPopupPanel.sharedPopupPanel.setButtonAction(0, "doUseBookmark", gameObject);
        GWPopupPanel.sharedPopupPanel.setButtonLabel(1, BBConfigManager.instance.stringForKey("use item no"));
        GWPopupPanel.sharedPopupPanel.setButtonAction(1, "nop", gameObject);
        GWPopupPanel.sharedPopupPanel.showPopup();
    }

    public void doUseBookmark()
    {
        BBNotificationServer.instance.postNotification("BBCloseSettingsNotification");

        GameObject faderGO = GameObject.Find("SimpleFader");
        theFader = faderGO.GetComponent<BBSimpleFader>();
        theFader.target = null;
        theFader.turnOnCamera();
        theFader.fadeWithActions(delegate(){

            BBNotificationServer.instance.postNotification("BBSlideOutBookmark");

            // The save must be loaded before the reflow below, which reads
            // BBGameController.instance.section.
            BBGameController.instance.loadSavedGame(bookmarkName);

            BBMasterLayout master = FindObjectOfType(typeof(BBMasterLayout)) as BBMasterLayout;
            master.imageManager.clearCache();
            master.reflowWithSection(BBGameController.instance.section);
            master.pageFlipper.doSectionChangeFlip(false);
            BBNotificationServer.instance.postNotification("BBEnableNavButtons");


        }, delegate(){

            // The second action turns off the fader camera that was switched on above.
            theFader.turnOffCamera();
        });
    }

    public void fadeOutComplete()
    {
    }

}

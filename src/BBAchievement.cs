/*
 * Holds one achievement read from a data record and decides whether it has been earned, checked
 * against a table of owned items. The constructor copies fields from the record.
 * idKeyWithAchievement builds the key an earned achievement is stored under, and
 * didGainAchievement checks that key first before falling back to the item requirements.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBAchievement
{
    /// <summary>
    /// -1 means the record had no gameCenterID, and idKeyWithAchievement then keys on gameID
    /// instead.
    /// </summary>
    public int achievementID = -1;

    public string pgsID;

    public string wallImage;

    public string description;

    public string gameID;

    public List<string> gameIDsRequired = new List<string>();

    public string imageRequired;

    /// <summary>
    /// The minimum quantity each required item must reach in didGainAchievement; it stays 1 unless
    /// the record has a count key.
    /// </summary>
    public int count = 1;

    public bool gainedAchievement;

    public BBAchievement(BBHashTable record)
    {
        if (record["gameCenterID"] != null)
        {
            achievementID = BBSystemHelper.intFromHashObject(record["gameCenterID"]);
        }

        if (record["pgsID"] != null)
        {
            pgsID = record["pgsID"] as string;
        }

        BBArrayList gameIDsRequired = record["required"] as BBArrayList;
        if (gameIDsRequired != null)
        {
            foreach (string gameID in gameIDsRequired)
            {
                this.gameIDsRequired.Add(gameID);
            }
        }
        
        

        // Only image achievements get imageRequired; the file key wins, and image is read only
        // when file is absent.
        if (record["type"] as string == "imageAchievement")
        {
            imageRequired = record["file"] as string;
            if (imageRequired == null && record["image"] != null)
            {
                imageRequired = record["image"] as string;
            }


        }

        wallImage = record["thumbnail"] as string;

        description = record["name"] as string;
        gainedAchievement = false;

        gameID = record["gameID"] as string;


        if (record.ContainsKey("count"))
        {
            count = BBSystemHelper.intFromHashObject(record["count"]);
        }

    }

    public void dump()
    {
        Debug.Log("id:" + achievementID + " desc:" + description + " required:" + imageRequired + " thumb:" + wallImage);
    }

    public string shortName()
    {
        // Keeps the text before the first colon, so "Slayer: win ten fights" gives "Slayer"; a
        // description without a colon is returned whole.
        string[] tokens = description.Split(new char[] { ':' });
        return tokens[0];
    }

    /// <summary>
    /// An ID of 12 gives "ACH12"; with no ID and gameID "sword" it gives "ACHsword".
    /// </summary>
    public static string idKeyWithAchievement(BBAchievement anAchievement)
    {
        if (anAchievement.achievementID == -1)
        {
            return "ACH" + anAchievement.gameID;
        }
        return "ACH" + anAchievement.achievementID;
    }

    public static string idKeyWithID(int anInt)
    {
        return "ACH" + anInt;
    }

    public bool didGainAchievement(BBHashTable allItemSet)
    {
        string achievementKey = idKeyWithAchievement(this);
        if (allItemSet.ContainsKey(achievementKey))
        {
            return true;
        }

        // With no required list, owning the single gameID is enough, and count is not consulted on
        // this path.
        if (gameIDsRequired.Count == 0)
        {
            if (allItemSet.ContainsKey(gameID))
            {
                return true;
            }
            else
            {
                return false;
            }


        }
        else
        {
            foreach (string requiredKey in gameIDsRequired)
            {
                if (!allItemSet.ContainsKey(requiredKey))
                {
                    return false;
                }
                else
                {
                    // Values for required keys are cast straight to int, so the item table must
                    // hold boxed ints there. With count 3 and items {a:3, b:2}, b fails and the
                    // result is false.
                    int itemCount = (int)allItemSet[requiredKey];
                    if (itemCount < this.count)
                    {
                        return false;
                    }
                }

            }


            return true;
        }








    }

}

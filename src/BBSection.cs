/*
 * Turns a story section's list of content records into what the reader sees and can act on.
 * unrollContent walks the records in order, sending words and layout records into tokenList,
 * state-changing records into metaList, and navigation links into both tokenList and exits. Roll,
 * combat, trade and other special links are tagged with a delegate action name, and the last one
 * is kept as rollingLink. Config records wait until applyConfigs pushes them out, and a filter
 * record can keep later links out of exits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class BBSection {


    public int displayID;
    public int sectionID;
    /// <summary>
    /// Maps section IDs, as strings, to the display IDs shown to the reader, also as strings; it is
    /// used only when randomizeSections is on.
    /// </summary>
    private BBHashTable sectionMap;

	
    /// <summary>
    /// These has* flags are set during unrollContent and are not cleared by it, so a reparse can
    /// only turn them on.
    /// </summary>
    public bool hasFight=false;
    public bool hasRoll=false;

    public bool hasImage;

    public bool hasSkillCheck;

    public bool hasStatRoll;

    public bool hasTrade;
	
	public bool hasSpecial;

    public BBArrayList contentChunks=new BBArrayList();
    public bool randomizeSections=true;
    /// <summary>
    /// The render stream in reading order: word strings, layout and image records (BBHashTable),
    /// and BBStoryLink objects.
    /// </summary>
    public  BBArrayList tokenList=new BBArrayList();
    /// <summary>
    /// Records that are acted on rather than displayed: filters, plus drop, pickup, minus, plus,
    /// stash, unstash and gameEngineCommand.
    /// </summary>
    public BBArrayList metaList=new BBArrayList();
    /// <summary>
    /// Plain navigation links from turnto and entrance records, except those met while a filter is
    /// active.
    /// </summary>
    public BBArrayList exits=new BBArrayList();

    public BBArrayList aquireableGameIDs=new BBArrayList();

    /// <summary>
    /// The most recent link passed to handleRoll; a later roll-type record replaces an earlier one.
    /// </summary>
    BBStoryLink rollingLink;

    /// <summary>
    /// True right after a playerName record, so that handleText can glue leading punctuation onto
    /// the name.
    /// </summary>
    bool playerNameLastLoop;

    public bool reportUnknownTags=false;

    public bool hasTweet=false;
    public string tweetContent=string.Empty;

    /// <summary>
    /// The result of the latest filter record's check; while it is true, handleTurnto still shows
    /// links but leaves them out of exits.
    /// </summary>
    bool filterIsActive=false;

    /// <summary>
    /// Config records gathered by unrollContent, which applyConfigs pushes into the temporary
    /// config.
    /// </summary>
    BBHashTable newConfigs=new BBHashTable();
    bool hasConfigs=false;

    public BBSection(int anID, BBArrayList chunks, BBHashTable aMap)
    {
        sectionMap=aMap;
        sectionID=anID;

        randomizeSections=false;
        if(BBConfigManager.instance.boolForKey("use random display IDs"))
        {
            randomizeSections=true;
        }

        // With random IDs on, section 5 looks up key "5"; a map value of "212" makes displayID
        // 212, and a missing entry keeps 5. Map values must parse as integers, or int.Parse
        // throws. A displayID record in the content can still override the result.
        if(randomizeSections && sectionMap!=null)
        {
            string sectionKey=string.Empty+sectionID;

            string thisDisplayString=sectionMap[sectionKey] as string;

            if(thisDisplayString==null)
            {
                displayID=sectionID;
            }
            else
            {
                displayID=int.Parse(thisDisplayString);
            }
        }
        else
        {
            this.displayID=this.sectionID;
        }

        // Parses the chunks right away, so the token lists and flags are ready once construction
        // finishes.
        reparseContent(chunks);
    }

    public void dumpRollingLink()
    {
        Debug.Log("rolling link" + this.rollingLink);
    }

    public void reparseContent(BBArrayList newChunks)
    {
        // A null or empty list keeps the previous chunks and simply reparses them.
        if(newChunks!=null && newChunks.Count>0)
        {
            contentChunks.Clear();
            contentChunks.AddRange(newChunks);
        }

        unrollContent(this.contentChunks);
    }

    public void unrollContent(BBArrayList contentArray)
    {
        // Starts from empty outputs each time, so repeated calls don't pile up tokens, meta
        // records, exits or configs.
        this.tokenList.Clear();
        this.metaList.Clear();
        this.exits.Clear();

        this.hasConfigs=false;
        this.filterIsActive=false;
        this.newConfigs.Clear();

        bool isOnFirstLine=true;

        bool isOnFirstWordOfLine=true;

        // When this config is set, a turnto link that begins a line before any pagebreak forces a
        // pagebreak in front of the last paragraph break.
        bool insertedExitPageBreak=(BBConfigManager.instance.boolForKey("insertPagebreakBeforeFirstLink"))?true:false;

        bool hitPagebreak=false;

        // Every record must carry a type value, because that value is compared directly with
        // Equals.
        foreach(BBHashTable contentRecord in contentArray)
        {
            if(contentRecord["type"].Equals("filter"))
            {
                this.metaList.Add(contentRecord);
                this.tokenList.Add(contentRecord);
                // Filter records go into both lists, and the check result governs whether later
                // turnto and entrance links count as exits.
                this.filterIsActive=BBConfigManager.checkFilter(contentRecord);
            }
            else if(contentRecord["type"].Equals("filter"))
            {
                //skip this, we put it in the list at the top
            }
            else if(contentRecord["type"].Equals("comment"))
            {

            }
            else if(contentRecord["type"].Equals("mapPosition"))
            {
                BBConfigManager.instance.addBookConfigEntry("map_position",contentRecord["value"] as string);
            }
            else if(contentRecord["type"].Equals("displayID"))
            {
                this.displayID=BBSystemHelper.intFromHashObject(contentRecord["value"]);
            }
            else if(contentRecord["type"].Equals("pagebreak"))
            {
                // Only the first pagebreak in a section is kept; later ones are dropped.
                if(!hitPagebreak)
                tokenList.Add(contentRecord);

                hitPagebreak=true;
            }
            else if(contentRecord["type"].Equals("parabreak"))
            {
                // A paragraph break that comes before any content becomes an indent token instead,
                // so it never counts as a parabreak for insertPageBreakAtLastParabreak.
                if(!isOnFirstLine)
                tokenList.Add(contentRecord);
                else
                {
                    BBHashTable indentTag=new BBHashTable();
                    indentTag["type"]="indent";
                    tokenList.Add(indentTag);
                }
                isOnFirstWordOfLine=true;

            }
            else
            {
                // Any record reaching this branch, text or not, ends the first line, so later
                // parabreaks are kept as they are.
                isOnFirstLine=false;
                if(contentRecord["type"].Equals("text"))
                {
                    handleText(contentRecord["value"] as string);
                    // Cleared after the text, so punctuation is glued on only at the first word
                    // that follows a name.
                    playerNameLastLoop=false;
                    isOnFirstWordOfLine=false;
                }
                else
                {
                    playerNameLastLoop=false;


                    //meta
                    if(contentRecord["type"].Equals("turnto"))
                    {
						//if we're on the way out, but we don't have a pagebreak, put one in
						if(isOnFirstWordOfLine && insertedExitPageBreak && !hitPagebreak)
						{
							// Runs before the link is added, so the break lands ahead of the
							// paragraph that holds the link.
							this.insertPageBreakAtLastParabreak();
							hitPagebreak=true;
						}
						
                        this.handleTurnto(contentRecord["value"] as BBHashTable);
                    }

                    else if(contentRecord["type"].Equals("entrance") && PlayerPrefs.GetInt("BBShowBackButtons",1)==1)
                    {
                        // Back links appear unless the BBShowBackButtons preference is set to
                        // something other than 1. The entrance value serves as both target and
                        // label, so 12 gives "<--- Back To 12". Going through handleTurnto makes
                        // it an exit too, and the clearline ends the line after it.
                        BBHashTable hackRecord=new BBHashTable();
                        hackRecord["link"]="<--- Back To " + contentRecord["value"];
                        hackRecord["sectionID"]=contentRecord["value"];
                        handleTurnto(hackRecord);
                        BBHashTable clearlineTag=new BBHashTable();
                        clearlineTag["type"]="clearline";
                        tokenList.Add(clearlineTag);
                    }

                    else if(contentRecord["type"].Equals("roll"))
                    {
                        this.hasRoll=true;
                        // Roll-type records share one path: a link subclass built from the
                        // record's value table is handed to handleRoll together with the delegate
                        // action name.
                        this.handleRoll(new BBRollLink(contentRecord["value"] as BBHashTable),"startRoll");
                    }

                    else if(contentRecord["type"].Equals("luck"))
                    {
                        this.hasRoll=true;
                        this.handleRoll(new BBLuckRollLink(contentRecord["value"] as BBHashTable),"startLuckRoll");
                    }


                    else if(contentRecord["type"].Equals("config"))
                    {
                        // A later config record with the same key overwrites an earlier one;
                        // nothing is applied until applyConfigs.
                        this.newConfigs[contentRecord["configKey"]]=contentRecord["configValue"];
                        this.hasConfigs=true;
                    }

                    else if(contentRecord["type"].Equals("statRoll"))
                    {
                        this.hasStatRoll=true;
                        this.handleRoll(new BBStatRollLink(contentRecord["value"] as BBHashTable),"startStatRoll");
                    }

                    else if(contentRecord["type"].Equals("modRoll"))
                    {
                        this.hasStatRoll=true;
                        this.handleRoll(new BBModRollLink(contentRecord["value"] as BBHashTable),"startModRoll");
                    }

                    else if(contentRecord["type"].Equals("itemLink"))
                    {
                        this.hasSpecial=true;
                        this.handleRoll(new BBItemLink(contentRecord["value"] as BBHashTable),"startItemLink");
                    }

                    else if(contentRecord["type"].Equals("riddle"))
                    {
                        this.handleSpecial(contentRecord);
                    }

                    else if(contentRecord["type"].Equals("inputLink"))
                    {
                        this.hasSpecial=true;
                        this.handleRoll(new BBInputLink(contentRecord["value"] as BBHashTable),"startInputLink");
                    }

                    else if(contentRecord["type"].Equals("combat"))
                    {
                        this.hasFight=true;
                        this.handleRoll(new BBCombatLink(contentRecord["value"] as BBHashTable),"startCombatRoll");
                    }

                    else if(contentRecord["type"].Equals("ffcombat"))
                    {
                        this.hasFight=true;
                        this.handleRoll(new BBCombatLink(contentRecord["value"] as BBHashTable),"startFFCombatRoll");
                    }

                    else if(contentRecord["type"].Equals("zombat"))
                    {
                        this.hasFight=true;
                        this.handleRoll(new BBCombatLink(contentRecord["value"] as BBHashTable),"startZombieCombatRoll");
                    }

                    else if(contentRecord["type"].Equals("skill"))
                    {
                        this.hasSkillCheck=true;
                        this.handleRoll(new BBSkillLink(contentRecord["value"] as BBHashTable),"startSkillRoll");
                    }

                    else if(contentRecord["type"].Equals("difficultyCheck"))
                    {
                        this.handleRoll(new BBDifficultyLink(contentRecord["value"] as BBHashTable),"startDifficultyCheck");
                    }

                    else if(contentRecord["type"].Equals("tweet"))
                    {
                        this.hasTweet=true;
                        // Only the last tweet record's text is kept.
                        this.tweetContent=contentRecord["value"] as string;
                    }

                    else if(contentRecord["type"].Equals("trade"))
                    {
                        this.hasTrade=true;
                        this.handleRoll(new BBTradeLink(contentRecord["value"] as BBHashTable),"startTrade");
                    }

                    else if(contentRecord["type"].Equals("image"))
                    {
                        this.handleImage(contentRecord);
                    }

                    //metatags we let through
                    else if(contentRecord["type"].Equals("drop"))
                    {
                        // These records are kept only in metaList and produce no tokens.
                        this.metaList.Add(contentRecord);
                    }

                    else if(contentRecord["type"].Equals("pickup"))
                    {
                        this.metaList.Add(contentRecord);
                    }

                    else if(contentRecord["type"].Equals("minus"))
                    {
                        this.metaList.Add(contentRecord);
                    }

                    else if(contentRecord["type"].Equals("plus"))
                    {
                        this.metaList.Add(contentRecord);
                    }

                    else if(contentRecord["type"].Equals("stash"))
                    {
                        this.metaList.Add(contentRecord);
                    }

                    else if(contentRecord["type"].Equals("unstash"))
                    {
                        this.metaList.Add(contentRecord);
                    }

                    else if(contentRecord["type"].Equals("gameEngineCommand"))
                    {
                        this.metaList.Add(contentRecord);
                    }

                    else if(contentRecord["type"].Equals("drop"))
                    {
                        this.metaList.Add(contentRecord);
                    }

                    else if(contentRecord["type"].Equals("pickup"))
                    {
                        this.metaList.Add(contentRecord);
                    }



                    else if(contentRecord["type"].Equals("playerName"))
                    {
                        // The name is split into words like text, so it wraps and can take
                        // attached punctuation.
                        string nameString=BBGameController.instance.character.name();

                        handleName(nameString);
                        playerNameLastLoop=true;
                    }

                    else if(contentRecord["type"].Equals("version"))
                    {
                        // Writes the base and cloud content versions, then, on a new line, the
                        // screen size and the current resolution set.
                        handleText("base: " + BBConfigManager.instance.intForKey("GAMLBaseVersion") + " cloud: " + PlayerPrefs.GetString("BBCloudDownloadVersion","none"));
                        BBHashTable clearlineTag=new BBHashTable();
                        clearlineTag["type"]="clearline";
                        tokenList.Add(clearlineTag);

                        handleText("rez: " + Screen.width + "," + Screen.height + " set: " + BBOrientationController.instance.currentRezSet["x"] + "," + BBOrientationController.instance.currentRezSet["y"]);
                    }
					
					
                    else
                    {
                        // Unrecognized types still reach tokenList; with reportUnknownTags on, any
                        // type outside the listed layout tags is also logged with the section ID.
                        if(reportUnknownTags)
                        {
                            //meta tags
                            string tag=contentRecord["type"] as string;
                            if(tag=="parabreak" || tag=="pagebreak" || tag=="indent" || tag=="font" || tag=="align" || tag=="section" || tag=="clearline")
                            {
                                tokenList.Add(contentRecord);
                            }
                            else
                            {
                                Debug.Log("unknown tag: " + tag + " section:" + sectionID);
                            }

                        }
                        this.tokenList.Add(contentRecord);

                    }

                }
            }

        }

    }

    public void applyConfigs()
    {
        // Resets first, so a section without configs clears whatever the previous section set.
        // Call this after unrollContent so that newConfigs is filled.
        BBConfigManager.instance.resetTempConfig();

        if(this.hasConfigs)
        {
            BBConfigManager.instance.addTempConfigEntries(this.newConfigs);
        }
    }

    public void handleName(string rawText)
    {
        string[] tokens=rawText.Split(new char[]{' '});

        bool firstWord=true;

        foreach(string aWord in tokens)
        {
            if(aWord.Length<1) continue;

            // Only the name's first word may join the previous token, and only when that token is
            // a string ending in an apostrophe or double quote. A last token of " and the name Ann
            // Lee give the tokens "Ann and Lee.
            if(firstWord && tokenList.Count>0 && tokenList[tokenList.Count-1].GetType()==typeof(string))
            {
                string lastWord=tokenList[tokenList.Count-1] as string;
                string lastChar=lastWord.Substring(lastWord.Length-1,1);
                if(lastChar=="'" && appendToLastWord(aWord)) continue;
                if(lastChar=="\"" && appendToLastWord(aWord)) continue;
            }

            firstWord=false;
            tokenList.Add(aWord);
        }

    }

    public void handleText(string rawText)
    {
        string[] tokens=rawText.Split(new char[]{' '});

        foreach(string aWord in tokens)
        {
            // Empty pieces produced by repeated spaces are skipped, so runs of spaces collapse.
            if(aWord.Length<1) continue;



            // Right after a player name, a first word starting with , ' . ? ! or " is glued onto
            // the name: the name Ann followed by ", hi" gives Ann, and hi.
            if(this.playerNameLastLoop)
            {
                playerNameLastLoop=false;
                string firstChar=aWord.Substring(0,1);
                if(firstChar=="," && appendToLastWord(aWord)) continue;
                if(firstChar=="'" && appendToLastWord(aWord)) continue;
                if(firstChar=="." && appendToLastWord(aWord)) continue;
                if(firstChar=="?" && appendToLastWord(aWord)) continue;
                if(firstChar=="!" && appendToLastWord(aWord)) continue;
                if(firstChar=="\"" && appendToLastWord(aWord)) continue;
            }


            this.tokenList.Add(aWord);
        }
    }

    public bool appendToLastWord(string suffix)
    {
        // Refuses when the list is empty or ends in a record or link; callers then add the word as
        // its own token.
        if(tokenList.Count<1 || tokenList[tokenList.Count-1].GetType()!=typeof(string))
        {
            return false;
        }
        string lastWord=tokenList[tokenList.Count-1] as string;
        tokenList.RemoveAt(tokenList.Count-1);
        lastWord=lastWord + suffix;
        tokenList.Add(lastWord);

        return true;


    }

    public void handleImage(BBHashTable record)
    {
        this.hasImage=true;
        tokenList.Add(record);
    }

    public void handleTurnto(BBHashTable record)
    {
        BBStoryLink link=new BBStoryLink(record);

        // In randomized books the link shows mapped section numbers via sectionMap.
        if(this.randomizeSections)
        {
            link.setDisplaySectionWithMap(this.sectionMap);
        }

        // An empty delegate action marks a plain navigation link, unlike the named actions that
        // handleRoll sets.
        link.delegateAction=string.Empty;
        handleLink(link);

        // Filtered links still show in tokenList but are left out of exits.
        if(filterIsActive) return;

        this.exits.Add(link);
    }

    public void handleSpecial(BBHashTable record)
    {
        this.hasSpecial=true;
        BBHashTable dataTable=record["value"] as BBHashTable;

        // A linkClass entry names a BBStoryLink subclass, built by reflection with the value table
        // as its single constructor argument. Type.GetType needs an assembly-qualified name for
        // types outside the calling assembly and mscorlib.
        if(dataTable.ContainsKey("linkClass"))
        {
            string className=dataTable["linkClass"] as string;
            Type classType=Type.GetType(className);
            BBStoryLink link=Activator.CreateInstance(classType,new object []{dataTable}) as BBStoryLink;
            this.handleRoll(link,"startSpecialLink");


        }

        else if(record["type"].Equals("riddle"))
        {
            // Without linkClass, riddle records become a BBRiddleLink.
            this.handleRoll(new BBRiddleLink(dataTable),"startRiddleLink");
        }
    }

    



    public void handleRoll(BBStoryLink link,string action)
    {
        // The action name is set on the link before it is added to tokenList.
        link.delegateAction=action;
        handleLink(link);



        this.rollingLink=link;
    }

    public BBHashTable fontRecord(string style)
    {
        BBHashTable fontTable=new BBHashTable();
        fontTable["type"]="font";
        fontTable["value"]=style;
        return fontTable;
    }

    public void handleLink(BBStoryLink link)
    {
        this.tokenList.Add(link);
    }

    public void insertPageBreakAtLastParabreak()
    {
		// Scans backward so the break goes before the last parabreak: tokens [A, parabreak, B]
		// become [A, pagebreak, parabreak, B]. If there is no parabreak, nothing is inserted.
		for(int i=this.tokenList.Count-1;i>=0;i--)
		{
			// Skips words and links, since only BBHashTable records can be paragraph breaks.
			if(this.tokenList[i].GetType()!=typeof(BBHashTable)) continue;
			BBHashTable aRecord=this.tokenList[i] as BBHashTable;
			
			if(aRecord["type"]!=null && aRecord["type"].Equals("parabreak"))
			{
				BBHashTable breakTag=new BBHashTable();
				breakTag["type"]="pagebreak";
				
				this.tokenList.Insert(i,breakTag);
				return;
			}
		}
        
    }

    public BBHashTable clearlineTag()
    {
        BBHashTable clearTag=new BBHashTable();
        clearTag["type"]="clearline";

        return clearTag;

    }

    public BBHashTable filterTag(string filter)
    {
        BBHashTable filterTag=new BBHashTable();
        filterTag["type"]="filter";
        filterTag["value"]=filter;

        return filterTag;
    }







}

/*
 * Runs a turn-based dice fight between the player's character, up to two enemies and an optional
 * proxy drawn from the inventory, from startCombat through to finalTap. Each exchange is a chain
 * of popup buttons and callbacks. attackRoll throws dice and calls back attackDidFinishWithValues,
 * which either skips the defence on a critical or offers defendRoll. Its callback,
 * defendDidFinishWithValues, resolves damage, tests win, lose and draw, then picks the next
 * attacker and defender. currentAttacker and currentDefender carry the turn between these
 * callbacks, and the two GACombatDiceResults panels hold the values that checkCritical and resolve
 * compare. finalTap writes vitality back to the inventory and removes the observers startCombat
 * registered.
 */
using UnityEngine;

public class GACombatController : MonoBehaviour {
    private BBDiceThrower  diceThrower = null;
    private BBCharacter    character;
    private BBCombatLink   storyLink = null;
    public  GACombatant    player = null;
    public  GACombatant    enemy1 = null;
    public  GACombatant    enemy2 = null;
    public  GACombatant    proxy = null;
    public  GameObject     playerCritical = null;
    public  GameObject     enemyCritical = null;
    public  UISprite       fitnessBonusIndicator = null;
    /// <summary>
    /// Set by newRound and the setupNextRoundCombatants methods; every roll, dice style, message
    /// and damage step reads these two to decide which side is acting.
    /// </summary>
    private GACombatant    currentAttacker;
    private GACombatant    currentDefender;
    public  GACombatDiceResults playerDiceResults = null;
    public  GACombatDiceResults enemyDiceResults = null;
    public  bool customDiceTextures = false;
    public  GameObject    battleViewer = null;
    public  Color         fitnessDieColor = Color.blue;
    public  Color         playerDieColor = Color.red;
    public  Color         enemyDieColor = Color.green;
    public  bool          secondEnemy = false;
    /// <summary>
    /// True when the attack roll was a guaranteed hit; resolve then hits without comparing dice and
    /// defenderWasHit adds the attacker's offense as extra damage. Cleared at the start of each
    /// attack roll.
    /// </summary>
    private bool          critical = false;
    private string        enemy1GameID = string.Empty;
    private string        enemy2GameID = string.Empty;
    private string        quickDiceMessage = string.Empty;
    /// <summary>
    /// Slot positions cached in Start from the player and proxy; checkProxy swaps the two
    /// combatants between these slots and startCombat puts them back before each fight.
    /// </summary>
    private Vector3       combatantPosition1 = Vector3.zero;
    private Vector3       combatantPosition2 = Vector3.zero;
    /// <summary>
    /// Counts rounds begun by newRound, reaching 1 right after startCombat; checkDraw compares it
    /// with the link's round limit.
    /// </summary>
    private int           roundCount = 0;
    private int           quickDiceCount = 0;
    private bool          didWin = false;
    /// <summary>
    /// Set from the link record; when true the player is never given the character, no fitness
    /// button is offered and the life item is not overwritten from player vitality.
    /// </summary>
    private bool          noPlayer = false;
    private bool          hasProxy = false;
    /// <summary>
    /// When false, the proxy opens each round and enemies aim at the proxy instead of the player;
    /// only the config proxy path in checkProxy can clear it.
    /// </summary>
    private bool          enemyAttackPlayerFirst = true;
    /// <summary>
    /// Vitality floor for the proxy: at or below it the proxy is reported defeated and stops taking
    /// turns, and applyResultsToCharacter never stores less. Defaults to 1 unless the config gives
    /// a positive value.
    /// </summary>
    private int           proxyMinVitality = 1;

    /// <summary>
    /// Must run before startCombat, which restores both combatants to the positions captured here.
    /// </summary>
    void Start () {
        combatantPosition1 = player.gameObject.transform.localPosition;
        combatantPosition2 = proxy.gameObject.transform.localPosition;
    }
    
    /// <summary>
    /// Order matters here: storyLink and character are set before checkProxy reads them, every
    /// combatant and dice panel is reset before records load, and newRound picks the first attacker
    /// before the intro popup appears. The popup waits 0.45 seconds, the same duration moveViewerTo
    /// uses to slide the viewer.
    /// </summary>
    public void startCombat(BBCombatLink theLink) {
        BBNotificationServer.instance.postNotification ("BBOpenCombatNotification");
        BBNotificationServer.instance.addObserver (this.gameObject, "BBItemWasUsedNotification");
        BBNotificationServer.instance.addObserver (this.gameObject, "BBItemWillBeUsedNotification");

        diceThrower = GameObject.Find ("DiceThrower").GetComponent<BBDiceThrower>();
        didWin = false;
        clearIndicators ();
        enemyAttackPlayerFirst = true;
        hasProxy = false;
        player.gameObject.transform.localPosition = combatantPosition1;
        proxy.gameObject.transform.localPosition = combatantPosition2;

        enemy1GameID = string.Empty;
        enemy2GameID = string.Empty;
        player.reset ();
        enemy1.reset ();
        enemy2.reset ();
        proxy.reset ();
        playerDiceResults.reset ();
        enemyDiceResults.reset ();
        critical = false;
        storyLink   = theLink;
        roundCount = 0;
        character = BBGameController.instance.character;
        // A value of 1 in the link's noPlayer field runs the fight without the character; any
        // other value loads the character and applies the forced stat overrides.
        if (BBSystemHelper.intFromHashObject(storyLink.record["noPlayer"]) == 1) {
            noPlayer = true;
        } else {
            noPlayer = false;
            player.setCharacter (character);
            checkSpecialCharacterConfigs ();
        }
        // oneEnemy is sent to showCombatSheet; it turns false with a second enemy, or when a proxy
        // is found and the player also fights.
        bool oneEnemy = true;
        if (theLink.enemies.Count > 0) {
            // Only the first two ids in the link's enemy list are used; the game ids kept here are
            // picked up as items in applyResultsToCharacter.
            BBHashTable enemy1Record = BBGameController.instance.book.gameObjectWithID (theLink.enemies [0] as string);
            enemy1GameID = enemy1Record ["gameID"] as string;
            enemy1.setEnemyRecord (enemy1Record);
        }
        if (theLink.enemies.Count > 1) {
            BBHashTable enemy2Record = BBGameController.instance.book.gameObjectWithID (theLink.enemies [1] as string);
            enemy2.setEnemyRecord (enemy2Record);
            enemy2GameID = enemy2Record ["gameID"] as string;
            oneEnemy = false;
        }
        if (checkProxy () && !noPlayer) {
            oneEnemy = false;
        }
        this.SendMessage ("showCombatSheet", oneEnemy, SendMessageOptions.DontRequireReceiver);
        newRound ();
        Invoke ("showStartingPopup", 0.45f);
        BBNotificationServer.instance.postNotification ("BBDisableNavButtons");
        BBNotificationServer.instance.postNotification ("BBHidePageMarkerNotification");
    }

    /// <summary>
    /// A positive config value replaces the player's offense or defense dice count for this fight;
    /// zero or a negative value leaves the stat as setCharacter set it.
    /// </summary>
    public void checkSpecialCharacterConfigs() {
        if (BBConfigManager.instance.intForKey("GA Combat Force Player Attack Value") > 0) {
            int newAttack = BBConfigManager.instance.intForKey("GA Combat Force Player Attack Value");
            player.offense = newAttack;
        }
        if (BBConfigManager.instance.intForKey("GA Combat Force Player Defend Value") > 0) {
            int newDefense = BBConfigManager.instance.intForKey("GA Combat Force Player Defend Value");
            player.defense = newDefense;
        }
    }

    /// <summary>
    /// Picks the first eligible proxy, trying the link's own list and then the comma-separated "ga
    /// combat proxies" config, and returns true once one is set. An item qualifies only with
    /// quantity above 1, so a quantity of exactly 1 is skipped. A link proxy always takes
    /// combatantPosition1; a config proxy does so only when the enemy does not attack the player
    /// first.
    /// </summary>
    public bool checkProxy() {
        proxyMinVitality = 1;
        if (BBConfigManager.instance.intForKey("ga combat proxy min vitality") > 0) {
            proxyMinVitality = BBConfigManager.instance.intForKey ("ga combat proxy min vitality");
        }
        // links can have special proxies
        if (storyLink.proxies.Count > 0) {
            foreach (string proxyID in storyLink.proxies) {
                BBInventoryItem item = character.inventoryItem(proxyID);
                if (item != null && item.quantity > 1) {
                    proxy.setProxy (item);
                    player.gameObject.transform.localPosition = combatantPosition2;
                    proxy.gameObject.transform.localPosition = combatantPosition1;
                    hasProxy = true;
                    return true;
                }
            }
        }

        // check for standard config proxies
        if (BBConfigManager.instance.stringForKey("ga combat proxies") != null) {
            // A qualifying link proxy returns before this point, so it keeps the true value
            // startCombat set.
            if (BBConfigManager.instance.boolForKey ("ga combat enemy attacks player first")) {
                enemyAttackPlayerFirst = true;
            } else {
                enemyAttackPlayerFirst = false;
            }
            string[] proxies = BBConfigManager.instance.stringForKey("ga combat proxies").Split(","[0]);
            foreach (string proxyID in proxies) {
                BBInventoryItem item = character.inventoryItem(proxyID);
                if (item != null && item.quantity > 1) {
                    proxy.setProxy (item);
                    hasProxy = true;
                    if (!enemyAttackPlayerFirst) {
                        player.gameObject.transform.localPosition = combatantPosition2;
                        proxy.gameObject.transform.localPosition = combatantPosition1;
                    }
                    return true;
                }
            }
        }
        return false;
    }
    
    public void showStartingPopup () {
        GWPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("combat roll intro"));
        addAttackButton ();
        addFitnessButton ();
        addOptionsButton ();
        GWPopupPanel.sharedPopupPanel.showPopup ();
    }

    /// <summary>
    /// Sends the stored callback name random values for the stored count, so the same
    /// DidFinishWithValues method runs as with thrown dice.
    /// </summary>
    public void doQuickRoll() {
        this.SendMessage(quickDiceMessage, BBRollLink.randomDiceValues( quickDiceCount ) );
    }

    /// <summary>
    /// Both branches end in a call to the method named by message, passing a BBArrayList of values.
    /// Quick dice (the BBQuickdiceOn preference set to 1) skip the throw and answer after 0.55
    /// seconds, holding the count and message in fields until then.
    /// </summary>
    public void rollWithMessage( int dice, string message ) {
        diceThrower.reset ();
        if ( PlayerPrefs.GetInt("BBQuickdiceOn", 0) == 1 ) {
            quickDiceMessage = message;
            quickDiceCount = dice;
            Invoke("doQuickRoll", 0.55f);
        } else {
            diceThrower.rollDelegate = this.gameObject;
            diceThrower.delegateMessage = message;
            diceThrower.throwDice ( dice );
        }
    }
    
    /// <summary>
    /// Clears the last exchange's dice and critical state, styles the dice for the attacking side
    /// and throws as many dice as the attacker's offense. The fitness bonus itself is kept, so a
    /// fitness roll made just before still counts; the indicator is hidden only when there is no
    /// bonus.
    /// </summary>
    public void attackRoll() {
        critical = false;
        playerDiceResults.reset ();
        enemyDiceResults.reset ();
        if (playerDiceResults.fitnessBonus == 0) {
            fitnessBonusIndicator.gameObject.SetActive (false);
        }
        playerCritical.SetActive(false);
        enemyCritical.SetActive(false);
        // Player and proxy share the player dice style and results panel; texture 0 is used for
        // their side, 1 for enemies and 2 for fitness rolls.
        if (currentAttacker == player || currentAttacker == proxy) {
            if (customDiceTextures) {
                diceThrower.setAllDiceTexture(0);
            } else {
                diceThrower.setAllDiceColor(playerDieColor);
            }
        } else {
            if (customDiceTextures) {
                diceThrower.setAllDiceTexture(1);
            } else {
                diceThrower.setAllDiceColor(enemyDieColor);
            }
        }
        rollWithMessage( currentAttacker.offense, "attackDidFinishWithValues" );
    }

    /// <summary>
    /// The defender throws as many dice as its defense value, styled for its side as in attackRoll.
    /// </summary>
    public void defendRoll() {
        if (currentDefender == player || currentDefender == proxy) {
            if (customDiceTextures) {
                diceThrower.setAllDiceTexture(0);
            } else {
                diceThrower.setAllDiceColor(playerDieColor);
            }
        } else {
            if ( customDiceTextures ) {
                diceThrower.setAllDiceTexture(1);
            } else {
                diceThrower.setAllDiceColor(enemyDieColor);
            }
        }
        rollWithMessage( currentDefender.defense, "defendDidFinishWithValues" );
    }

    /// <summary>
    /// Sorts and then reverses the given list in place, returning the same instance; doesHit pairs
    /// the two sides' dice by index, so both lists must be ordered the same way.
    /// </summary>
    public BBArrayList sortedDiceResults(BBArrayList results) {
        results.Sort();
        results.Reverse ();
        return results;
    }

    /// <summary>
    /// The player panel holds rolls by player or proxy and the enemy panel those of either enemy,
    /// so the attack and defence of one exchange always land in opposite panels.
    /// </summary>
    public void setAttackDiceResults( BBArrayList results ) {
        if (currentAttacker == player || currentAttacker == proxy) {
            playerDiceResults.setDiceResults(sortedDiceResults(results));
        } else {
            enemyDiceResults.setDiceResults(sortedDiceResults(results));
        }
    }

    public void setDefendDiceResults( BBArrayList results ) {
        if (currentDefender == player || currentDefender == proxy) {
            playerDiceResults.setDiceResults(sortedDiceResults(results));
        } else {
            enemyDiceResults.setDiceResults(sortedDiceResults(results));
        }
    }

    /// <summary>
    /// On a critical the defend roll is skipped by calling the defend callback with an empty list,
    /// which leaves the defender's panel with no values and a total of 0 before resolve.
    /// </summary>
    public void attackDidFinishWithValues( BBArrayList results ) {
        setAttackDiceResults(results);
        if (checkCritical()) { // skip the defend roll
            defendDidFinishWithValues( new BBArrayList() );
            return;
        }
        GWPopupPanel.sharedPopupPanel.setPopupContents(rollStatusForDefend());
        addDefendButton();
        GWPopupPanel.sharedPopupPanel.showPopup();
        moveViewerTo (currentDefender);
    }

    /// <summary>
    /// Resolves the exchange and stops at the first of win, lose or draw, each showing its own
    /// closing popup. Otherwise the next turn's prompt is appended to the hit or miss text resolve
    /// put in the popup. The fitness bonus is cleared last, so it lasts one exchange.
    /// </summary>
    public void defendDidFinishWithValues( BBArrayList results ) {
        setDefendDiceResults(results);
        resolve();
        if (checkWin()) { return; }
        if (checkLose()) { return; }
        if (checkDraw()) { return; }
        setupNextRoundCombatants();
        GWPopupPanel.sharedPopupPanel.appendPopupContents("\n" + rollStatusForAttack());
        addAttackButton();
        addFitnessButton();
        addOptionsButton();
        moveViewerTo (currentAttacker);
        GWPopupPanel.sharedPopupPanel.showPopup();
        playerDiceResults.fitnessBonus = 0;
    }

    /// <summary>
    /// Without an active proxy the order is player, then the first living enemy, then enemy2 when
    /// enemy1 just attacked and the link lists two enemies, then a new round. If enemy1 is dead,
    /// enemy2 attacks from the first branch and the next call starts a new round.
    /// </summary>
    public void setupNextRoundCombatantsNoProxies() {
        Debug.Log("setupNextRoundCombatantsNoProxies");
        if (currentAttacker == player) {
            if (enemy1.vitality > 0) {
                currentAttacker = enemy1;
            } else {
                currentAttacker = enemy2;
            }
            currentDefender = player;
        } else if (currentAttacker == enemy1 && storyLink.enemies.Count > 1) {
            currentAttacker = enemy2;
            currentDefender = player;
        } else {
            newRound();
        }
    }

    /// <summary>
    /// The proxy order is used only while the proxy's vitality is strictly above the floor; once it
    /// falls to the floor the plain order takes over.
    /// </summary>
    public void setupNextRoundCombatants() {
        if (hasProxy && proxy.vitality > proxyMinVitality) {
            setupNextRoundCombatantsWithProxy();
        } else {
            setupNextRoundCombatantsNoProxies();
        }
    }

    /// <summary>
    /// Falls back to enemy2 without checking enemy2's vitality.
    /// </summary>
    public GACombatant nextLiveEnemy() {
        if (enemy1.vitality > 0) {
            return enemy1;
        }
        return enemy2;
    }

    /// <summary>
    /// With enemyAttackPlayerFirst the order is player, proxy against the next living enemy, that
    /// enemy against the player, enemy2 against the player, then a new round. Otherwise the proxy
    /// opens the round and the player follows, or in a noPlayer fight an enemy strikes the proxy at
    /// once. Enemies target the proxy while its vitality is at least the floor, else the player.
    /// </summary>
    public void setupNextRoundCombatantsWithProxy() {
        Debug.Log("setupNextRoundCombatantsWithProxy");
        if (enemyAttackPlayerFirst) {
            if (currentAttacker == proxy) {
                currentDefender = player;
                currentAttacker = nextLiveEnemy();
            } else if (currentAttacker == player) {
                currentDefender = nextLiveEnemy();
                currentAttacker = proxy;
            } else if (currentAttacker == enemy1 && storyLink.enemies.Count > 1) {
                currentAttacker = enemy2;
                currentDefender = player;
            } else {
                newRound();
            }
        } else {
            if (currentAttacker == proxy) {
                if (noPlayer) {
                    currentAttacker = nextLiveEnemy ();
                    currentDefender = proxy;
                } else {
                    currentAttacker = player;
                    currentDefender = nextLiveEnemy();
                }
            } else if (currentAttacker == player) {
                currentAttacker = nextLiveEnemy();
                if (proxy.vitality >= proxyMinVitality) {
                    currentDefender = proxy;
                } else {
                    currentDefender = player;
                }
            } else if (currentAttacker == enemy1 && storyLink.enemies.Count > 1) {
                currentAttacker = enemy2;
                if (proxy.vitality >= proxyMinVitality) {
                    currentDefender = proxy;
                } else {
                    currentDefender = player;
                }
            } else {
                newRound();
            }
        }
    }

    /// <summary>
    /// The player attacks first and enemy1 defends, unless the proxy opens because enemies do not
    /// go for the player first and its vitality is above the floor. enemy2 defends instead when
    /// enemy1 is dead and the link has two enemies.
    /// </summary>
    public void newRound() {
        roundCount ++;
        currentAttacker = player;
        currentDefender = enemy1;
        playerCritical.SetActive(false);
        enemyCritical.SetActive(false);
        if (!enemyAttackPlayerFirst) {
            if (proxy.vitality > proxyMinVitality) {
                currentAttacker = proxy;
            }
        }
        if (enemy1.vitality < 1 && storyLink.enemies.Count > 1) {
            currentDefender = enemy2;
        }
        moveViewerTo (currentAttacker);
    }

    /// <summary>
    /// Decides a guaranteed hit from the attacker's panel against the defender's defense dice
    /// count. An enemy can never crit while the player holds a positive fitness bonus. Enemy crits
    /// show playerCritical; player or proxy crits show enemyCritical.
    /// </summary>
    public bool checkCritical() {
        if (currentAttacker == enemy1 || currentAttacker == enemy2) {
            if (playerDiceResults.fitnessBonus > 0) { return false; }
            if (enemyDiceResults.guaranteedHitVsDiceCount (currentDefender.defense)) {
                critical = true;
                playerCritical.SetActive(true);
                return true;
            }
        } else {
            if (playerDiceResults.guaranteedHitVsDiceCount (currentDefender.defense)) {
                critical = true;
                enemyCritical.SetActive(true);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Player and proxy damage is their dice total plus the fitness bonus, so a failed fitness roll
    /// takes a point off; enemy damage is the bare total. Example: the player rolls 5 and 3 with
    /// bonus 1, wins the comparison and deals 9.
    /// </summary>
    public void resolve() {
        if (currentAttacker == player || currentAttacker == proxy) {
            if (critical || playerDiceResults.doesHit(enemyDiceResults)) {
                defenderWasHit(playerDiceResults.total + playerDiceResults.fitnessBonus);
            } else {
                defenderWasMissed ();
            }
        } else {
            if (critical || enemyDiceResults.doesHit(playerDiceResults)) {
                defenderWasHit(enemyDiceResults.total);
            } else {
                defenderWasMissed ();
            }
        }
    }

    public string rollStatusForAttack() {
        if (currentAttacker == player) {
            return BBConfigManager.instance.stringForKey("combat roll player attack").Replace("<insert>", currentDefender.combatantName);
        }
        if (currentAttacker == proxy) {
            return BBConfigManager.instance.stringForKey("combat roll proxy attack").Replace("<insert>", proxy.combatantName);
        }
        return BBConfigManager.instance.stringForKey("combat roll enemy attack").Replace("<insert>", currentAttacker.combatantName);
    }

    public string rollStatusForDefend() {
        if (currentDefender == player) {
            return BBConfigManager.instance.stringForKey("combat roll player defend").Replace("<insert>", currentAttacker.combatantName);
        }
        if (currentDefender == proxy) {
            return BBConfigManager.instance.stringForKey("combat roll proxy defend").Replace("<insert>", proxy.combatantName);
        }
        return BBConfigManager.instance.stringForKey("combat roll enemy defend").Replace("<insert>", currentDefender.combatantName);
    }

    public GACombatant currentEnemy() {
        if (secondEnemy) { return enemy2; }
        if (enemy1.vitality > 0) {
            return enemy1;
        }
        if (storyLink.enemies.Count < 2) { return enemy1; }
        if (enemy2 != null) { return enemy2; }
        return null;
    }

    /// <summary>
    /// Subtracts the damage and then, on a critical, the attacker's offense again. Example: offense
    /// 3 rolling 6, 6 and 6 as a critical costs the defender 18 plus 3, so 21, and the message
    /// reports 21. Status texts replace &lt;insert&gt; with total damage and &lt;name&gt; with the
    /// defender.
    /// </summary>
    public void defenderWasHit(int damage) {
        int totalDamage = damage;
        currentDefender.vitality -= totalDamage;
        string theStatus = string.Empty;
        if (critical) {
            int extraDamage = currentAttacker.offense;
            theStatus += BBConfigManager.instance.stringForKey ("combat roll critical status").Replace ("<insert>", string.Empty + extraDamage) + "\n";
            currentDefender.vitality -= extraDamage;
            totalDamage += extraDamage;
        }
        currentDefender.updateDisplay();
        if (currentDefender == player) {
            theStatus += BBConfigManager.instance.stringForKey("combat player hit");
            GWPopupPanel.sharedPopupPanel.setPopupContents(theStatus.Replace ("<insert>", string.Empty + totalDamage).Replace ("<name>", currentDefender.combatantName));
        } else {
            if (currentDefender == proxy) {
                // The proxy counts as defeated on reaching its floor, not zero, the same threshold
                // at which it drops out of the turn order.
                if (proxy.vitality <= proxyMinVitality) {
                    theStatus += BBConfigManager.instance.stringForKey("combat proxy defeated");
                } else {
                    theStatus += BBConfigManager.instance.stringForKey("combat proxy hit");
                }
            } else {
                // Enemies count as defeated below 1 here, while checkWin uses the configured death
                // vitality.
                if (currentDefender.vitality < 1) {
                    theStatus += BBConfigManager.instance.stringForKey("combat enemy defeated");
                } else {
                    theStatus += BBConfigManager.instance.stringForKey("combat enemy hit");
                }
            }
            GWPopupPanel.sharedPopupPanel.setPopupContents(theStatus.Replace ("<insert>", string.Empty + totalDamage).Replace ("<name>", currentDefender.combatantName));
        }
    }

    public void defenderWasMissed() {
        string missStatus = string.Empty;
        if (currentDefender == player) {
            missStatus = BBConfigManager.instance.stringForKey("combat player miss");
            GWPopupPanel.sharedPopupPanel.setPopupContents(missStatus.Replace ("<insert>", currentDefender.combatantName));
        } else {
            if (currentDefender == proxy) {
                missStatus = BBConfigManager.instance.stringForKey("combat proxy miss");
            } else {
                missStatus = BBConfigManager.instance.stringForKey("combat enemy miss");
            }
            GWPopupPanel.sharedPopupPanel.setPopupContents(missStatus.Replace ("<insert>", currentDefender.combatantName));
        }
    }

    public void clearIndicators () {
        fitnessBonusIndicator.gameObject.SetActive(false);
        enemyCritical.SetActive(false);
        playerCritical.SetActive(false);
    }

    /// <summary>
    /// The fitness roll always uses 2 dice in the fitness style; its callback sets the bonus for
    /// the coming exchange.
    /// </summary>
    public void playerFitness() {
        playerDiceResults.reset ();
        enemyDiceResults.reset ();
        clearIndicators();
        if (customDiceTextures) {
            diceThrower.setAllDiceTexture(2);
        } else {
            diceThrower.setAllDiceColor(fitnessDieColor);
        }
        rollWithMessage( 2, "fitnessDidFinishWithValues" );
    }

    /// <summary>
    /// Passes when the two dice sum below the player's current fitness, giving +1, otherwise -1;
    /// fitness then drops by one each try. Example: fitness 8 and a roll of 3 and 4 gives 7, a
    /// pass, and fitness becomes 7. Cutting buttonCount to 1 leaves only the attack button, which
    /// was always set before the fitness button was offered.
    /// </summary>
    public void fitnessDidFinishWithValues( BBArrayList results ) {
        int total = (int)results[0] + (int)results[1];
        fitnessBonusIndicator.gameObject.SetActive(true);
        string fitnessStatus = string.Empty;
        if (total < player.fitness) {
            fitnessStatus = BBConfigManager.instance.stringForKey("combat fitness pass").Replace("<insert>", string.Empty + total);
            fitnessBonusIndicator.spriteName = "plus";
            playerDiceResults.fitnessBonus = 1;
        } else {
            fitnessStatus = BBConfigManager.instance.stringForKey("combat fitness fail").Replace("<insert>", string.Empty + total);
            fitnessBonusIndicator.spriteName = "minus";
            playerDiceResults.fitnessBonus = -1;
        }
        player.fitness --;
        player.updateDisplay();
        GWPopupPanel.sharedPopupPanel.setPopupContents(fitnessStatus.Replace("<insert>", currentDefender.combatantName));
        GWPopupPanel.sharedPopupPanel.buttonCount = 1;
        GWPopupPanel.sharedPopupPanel.showPopup();
    }

    /// <summary>
    /// Sends popup and externalTrigger to this object's components; combatOptionsDidClose restores
    /// the same three turn buttons.
    /// </summary>
    public void showCombatOptions() {
        Debug.Log ("showCombatOptions");
        this.gameObject.SendMessage("popup", SendMessageOptions.DontRequireReceiver);
        this.gameObject.SendMessage("externalTrigger", SendMessageOptions.DontRequireReceiver);
    }

    public void combatOptionsDidClose() {
        addAttackButton();
        addFitnessButton();
        addOptionsButton();
        GWPopupPanel.sharedPopupPanel.showPopup();
    }

    /// <summary>
    /// Attack and defend buttons reset the popup to a single button at index 0; fitness and options
    /// buttons are appended after it, so these must be added first.
    /// </summary>
    public void addAttackButton () {
        GWPopupPanel.sharedPopupPanel.buttonCount = 1;
        GWPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("combat roll attack"));
        GWPopupPanel.sharedPopupPanel.setButtonAction(0, "attackRoll", this.gameObject);
    }

    public void addDefendButton () {
        GWPopupPanel.sharedPopupPanel.buttonCount = 1;
        GWPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("combat roll defend"));
        GWPopupPanel.sharedPopupPanel.setButtonAction(0, "defendRoll", this.gameObject);
    }

    /// <summary>
    /// buttonCount++ yields the old count, so the new button takes the next free index. Offered
    /// only when the player fights this turn and has fitness above 2.
    /// </summary>
    public void addFitnessButton () {
        if (this.noPlayer) { return; }
        if (currentAttacker == player || currentDefender == player) {
            if (player.fitness > 2) {
                int index = GWPopupPanel.sharedPopupPanel.buttonCount ++;
                GWPopupPanel.sharedPopupPanel.setButtonLabel(index, BBConfigManager.instance.stringForKey("combat roll fitness"));
                GWPopupPanel.sharedPopupPanel.setButtonAction(index, "playerFitness", this.gameObject);
            }
        }
    }

    public void addOptionsButton() {
        int index = GWPopupPanel.sharedPopupPanel.buttonCount ++;
        GWPopupPanel.sharedPopupPanel.setButtonLabel(index, BBConfigManager.instance.stringForKey("combat roll options"));
        GWPopupPanel.sharedPopupPanel.setButtonAction(index, "showCombatOptions", this.gameObject);
    }

    public void moveViewerTo( GACombatant combatant ) {
        battleViewer.transform.localPositionTo (0.45f, combatant.gameObject.transform.localPosition);
    }

    /// <summary>
    /// Win needs every enemy at or below the configured death vitality; the link's WIN item is
    /// picked up and didWin selects the win sound later.
    /// </summary>
    public bool checkWin() {
        int killValue = BBConfigManager.instance.intForKey ("GA Combat enemy death vitality");
        if (enemy1.vitality > killValue) { return false; }
        if (enemy2 != null && enemy2.vitality > killValue) { return false; }
        GWPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("combat win").Replace ("<insert>", currentEnemy().combatantName));
        GWPopupPanel.sharedPopupPanel.buttonCount = 1;
        GWPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("combat win ok"));
        GWPopupPanel.sharedPopupPanel.setButtonAction(0, "finalTap", this.gameObject);
        GWPopupPanel.sharedPopupPanel.showPopup();
        storyLink.pickupLinkItem("WIN");
        didWin = true;
        return true;
    }

    /// <summary>
    /// Otherwise lose is declared when the player's vitality is 0 or less, and the link's LOSE item
    /// is picked up.
    /// </summary>
    public bool checkLose() {
        // In a noPlayer battle the fight continues while the proxy is above the floor.
        if (noPlayer && proxy.vitality > proxyMinVitality) { return false; }
        if (player.vitality > 0) { return false; }
        GWPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("combat lose").Replace ("<insert>", currentEnemy().combatantName));
        GWPopupPanel.sharedPopupPanel.buttonCount = 1;
        GWPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("combat lose ok"));
        GWPopupPanel.sharedPopupPanel.setButtonAction(0, "finalTap", this.gameObject);
        GWPopupPanel.sharedPopupPanel.showPopup();
        storyLink.pickupLinkItem("LOSE");
        return true;
    }

    /// <summary>
    /// A link round count of 0 or less disables draws. Otherwise the draw comes after the first
    /// undecided exchange once roundCount reaches the limit; with a limit of 3, that is the first
    /// exchange of round 3.
    /// </summary>
    public bool checkDraw() {
        if (storyLink.roundCount <= 0) { return false; }
        if (storyLink.roundCount > roundCount) { return false; }
        GWPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("combat draw").Replace ("<insert>", currentEnemy().combatantName));
        GWPopupPanel.sharedPopupPanel.buttonCount = 1;
        GWPopupPanel.sharedPopupPanel.setButtonLabel(0, BBConfigManager.instance.stringForKey("combat draw ok"));
        GWPopupPanel.sharedPopupPanel.setButtonAction(0, "finalTap", this.gameObject);
        GWPopupPanel.sharedPopupPanel.showPopup();
        storyLink.pickupLinkItem("DRAW");
        return true;
    }

    /// <summary>
    /// Uses the win sound list only if checkWin fired, otherwise the lose list even after a draw,
    /// and picks one entry at random; null when the key is missing.
    /// </summary>
    public string finalSoundName() {
        string soundType = "combat lose sound";
        if (didWin) { soundType = "combat win sound"; }
        if (BBConfigManager.instance.stringForKey(soundType) == null) { return null; }
        string[] sounds = BBConfigManager.instance.stringArrayForKey(soundType);
        int index = UnityEngine.Random.Range (0, sounds.Length);
        return sounds [index];
    }

    /// <summary>
    /// Closes the fight: plays the closing sound if the SoundFX object exists, hides the sheet,
    /// tells the master layout the roll is done, writes results to the character, and removes the
    /// two observers startCombat added.
    /// </summary>
    public void finalTap() {
        diceThrower.reset ();
        string sound = finalSoundName();
        GameObject soundPlayer = GameObject.Find("SoundFX");
        if (sound != null && soundPlayer != null) {
            soundPlayer.SendMessage ("playSoundWithName", sound, SendMessageOptions.DontRequireReceiver);
        }
        this.SendMessage ("hideCombatSheet", SendMessageOptions.DontRequireReceiver);
        BBMasterLayout master = GameObject.FindGameObjectWithTag("masterLayout").GetComponent<BBMasterLayout>();
        master.rollDidComplete ();
        applyResultsToCharacter ();
        BBNotificationServer.instance.postNotification ("BBCrossfadeToBackground");
        BBNotificationServer.instance.removeObserver (this.gameObject, "BBItemWasUsedNotification");
        BBNotificationServer.instance.removeObserver (this.gameObject, "BBItemWillBeUsedNotification");

        BBNotificationServer.instance.postNotification ("BBShowPageMarkerNotification");
        BBNotificationServer.instance.postNotification ("BBCloseCombatNotification");
        BBNotificationServer.instance.postNotification ("BBEnableNavButtons");
    }

    /// <summary>
    /// Pairs with BBItemWillBeUsedNotification: after an item acts on the life item, its quantity
    /// becomes the player's combat vitality again.
    /// </summary>
    public void BBItemWasUsedNotification() {
        if (noPlayer) { return; }
        BBInventoryItem lifeItem = character.firstItemOfType("lifeStat");
        player.vitality = lifeItem.quantity;
        player.updateDisplay();
    }

    /// <summary>
    /// Writes combat health to the life item before another item is used, so the item acts on
    /// current vitality; clamped at zero. A noPlayer battle leaves the life item alone.
    /// </summary>
    public void BBItemWillBeUsedNotification() {
        BBInventoryItem lifeItem = character.firstItemOfType("lifeStat");
        if (!noPlayer) { lifeItem.resetQuantity(player.vitality); }
        if (lifeItem.quantity < 0) { // don't let the player use XP to close this page
            lifeItem.resetQuantity (0);
        }
    }

    /// <summary>
    /// The life item takes the final player vitality, clamped at 0; enemy1's game id, and enemy2's
    /// when set, is picked up as a hidden item; the proxy's inventory quantity becomes its
    /// vitality, raised to the floor. Example: floor 1 and a proxy ending at -2 stores 1.
    /// </summary>
    public void applyResultsToCharacter() {
        BBInventoryItem lifeItem = character.firstItemOfType("lifeStat");
        if (!noPlayer) { lifeItem.resetQuantity(player.vitality); }
        if (lifeItem.quantity < 0) { // don't let player use XP to close this page
            lifeItem.resetQuantity (0);
        }
        BBInventoryItem enemyItem = new BBInventoryItem(enemy1GameID, "hidden", enemy1GameID);
        character.pickupItem(enemyItem);
        if (enemy2GameID.Length > 0) {
            BBInventoryItem enemy2Item = new BBInventoryItem(enemy2GameID, "hidden", enemy2GameID);
            character.pickupItem(enemy2Item);
        }
        if (proxy == null) { return; }
        BBInventoryItem proxyItem = character.inventoryItem (proxy.proxyID);
        if (proxyItem == null) { return; }
        if (proxy.vitality < proxyMinVitality) {
            proxy.vitality = proxyMinVitality;
        }
        proxyItem.resetQuantity (proxy.vitality);
    }
}

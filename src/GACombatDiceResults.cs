/*
 * Shows one side's dice roll as a row of dice, sums it, and applies the rules that compare two
 * rolls. setDiceResults stores values and total and highlights the first die;
 * guaranteedHitVsDiceCount and doesHit then read those values together with fitnessBonus, which
 * the controller sets on the player side.
 */
using UnityEngine;

public class GACombatDiceResults : MonoBehaviour {
    public  GADiceDisplay[] dice = null;
    public  int total = 0;
    public  int fitnessBonus = 0;

    public  float smallSpacing = 50.0f;
    public  float bigSpacing = 75.0f;
    public  float bigIndexPixelShift = 5.0f;
    public  float smallZeroIndexShift = 10f;
    private BBArrayList currentResults = new BBArrayList();

    public void test() {
        reset ();
        BBArrayList results = new BBArrayList();
        results.Add(6);
        results.Add(6);
        results.Add(5);
        results.Add(3);
        results.Add(3);
        results.Add(1);
        setDiceResults( results );
        Invoke ("test2", 1.0f);
    }

    public void test2() {
        setBigIndex (4);
    }

    public void reset() {
        gameObject.setChildrenActive(false);
    }

    /// <summary>
    /// Highlighted die sits on the baseline nudged by bigIndexPixelShift; the others sit 6 lower.
    /// Example with defaults and index 0: dice at x 5, 50, 100.
    /// </summary>
    public void setBigIndex( int bigIndex ) {
        Vector3 pos = Vector3.zero;
        for ( int i=0; i<dice.Length; i++ ) {
            if (i == bigIndex) {
                if (i != 0) {
                    pos.x += bigSpacing;
                }
                pos.y = 0;
                dice[i].isSmall = false;
                pos.x += bigIndexPixelShift;
                dice[i].gameObject.transform.localPosition = pos;
                pos.x -= bigIndexPixelShift;
            } else {
                if (i == 0) {
                    pos.x += smallZeroIndexShift;
                } else {
                    pos.x += smallSpacing;
                }
                pos.y = -6f;
                dice[i].isSmall = true;
                dice[i].gameObject.transform.localPosition = pos;
            }
            dice[i].redraw ();
        }
    }

    /// <summary>
    /// Missing dice read as 0, which doesHit treats as an undefended die.
    /// </summary>
    public int resultAtIndex(int index) {
        if (currentResults.Count <= index) { return 0; }
        return (int)currentResults [index];
    }

    public void setDiceResults( BBArrayList results ) {
        currentResults.Clear();
        total = 0;
        for (int i=0; i<results.Count; i++) {
            dice[i].setValue ( (int)results[i] );
            dice[i].gameObject.SetActive(true);
            currentResults.Add( (int)results[i] );
            total += (int)results[i];
        }
        BBAchievementController.instance.diceDidRollWithResults (results);
        setBigIndex (0);
    }

    /// <summary>
    /// A negative bonus rules out a guaranteed hit; a positive one makes any 6 enough. Otherwise
    /// more 6s than defense dice hit, as do equal 6s with extra dice: defense 2 with 6, 6, 3 hits,
    /// 6, 6 alone does not.
    /// </summary>
    public bool guaranteedHitVsDiceCount( int diceCount ) {
        if (fitnessBonus < 0) { return false; }
        int count6s = 0;
        for (int i=0; i<currentResults.Count; i++) {
            if ((int)currentResults[i] == 6) {
                count6s ++;
            }
        }
        if (fitnessBonus > 0 && count6s > 0) { return true; }
        if (count6s > diceCount) { return true; }
        if (count6s == diceCount && currentResults.Count > diceCount) { return true; }
        return false;
    }

    /// <summary>
    /// The first unequal pair, bonuses added, decides; an unmatched die hits, and full ties go to
    /// the defender.
    /// </summary>
    public bool doesHit( GACombatDiceResults otherDice ) {
        for (int i=0; i<currentResults.Count; i++) {
            this.setBigIndex(i);
            otherDice.setBigIndex(i);
            int localuber = (int)currentResults[i] + fitnessBonus;
            int remoteUber = otherDice.resultAtIndex(i) + otherDice.fitnessBonus;
            if (otherDice.resultAtIndex(i) == 0) { return true; }
            if (remoteUber < localuber) { return true; }  // local bigger hits original target
            if (remoteUber > localuber) {  return false; } // remote bigger defend original target
        }
        return false;
    }
}

using UnityEngine;

/// <summary>
/// Luck test: a skill roll against the luck stat (item gameID+"PASS" or gameID+"FAIL"). Texts and
/// sounds come from the skill keys with statID "luck".
/// </summary>
public class BBLuckRollLink : BBSkillLink {

	public BBLuckRollLink(BBHashTable aRecord) : base(aRecord) {
		if(record["statID"] == null)
			statID = "luck";
	}
}

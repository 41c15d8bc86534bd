/*
 * Gives each BugUI how many times its type appears in the level's list. Outside Standart mode any
 * type that is present becomes -1, which shows as infinity.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class BugsBar : MonoBehaviour {
	public List<BugUI> bugs;

	public void Init (List<BeetlzType> _bugs, GameModeType gameMode) {
		foreach (BugUI bug in bugs) {
			int amount = _bugs.Where(f => f == bug.type).Count();

			if (gameMode != GameModeType.Standart && amount > 0) {
				amount = -1;
			}

			bug.Init(amount);
		}
	}
}

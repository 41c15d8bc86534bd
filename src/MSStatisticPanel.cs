/*
 * Fills the statistics panel from a level record: time to two decimals, kills, and accuracy as a
 * percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class MSStatisticPanel : MonoBehaviour {
    public Image imgTime;
    public Image imgKills;
    public Image imgAccuracy;

    public Text txTime;
    public Text txKills;
    public Text txAccuracy;

    public void Init(Level level, int gameMode) {
        txTime.text              = level.time.ToString("f2");
        // Standard mode appends the spawn total, e.g. 7/10.
        txKills.text             = level.kills.ToString() + ((gameMode == (int)GameModeType.Standart) ? "/" + level.levelSpawned.ToString() : string.Empty);
        txAccuracy.text          = level.accuracy.ToString() + "%";
    }
}

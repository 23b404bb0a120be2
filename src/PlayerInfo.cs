using System;
using System.Collections.Generic;

// The player's progress, saved to playerInfo.dat by GameManager.
[Serializable]
public class PlayerInfo
{
    public bool fileCreatedBefore;
    public bool isSoundOn = true;
    public int lastPlayedLevel;
    public float totalpoint;
    public Dictionary<int, int> levelScores;
    public Dictionary<int, float> levelTimes;
}

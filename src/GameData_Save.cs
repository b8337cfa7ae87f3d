/*
 * Serializable record of game progress and settings: hit points (default 3), map and stage
 * indexes, move counters, a tick value and flags.
 */
using UnityEngine;

[System.Serializable]
public class GameData_Save
{
    public int curHPCount = 3;
    public int bestRoundCount;

    public int curMapIndex;
    public int curStageIndex;

    public int curMoveCount;
    public int maxMoveCount;
    public int clearMoveCount;

    public long curTick;

    public bool SoundMute;


    //owner of review state 
    public bool isReview;
}

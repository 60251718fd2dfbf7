/*
 * Defines the five main levels, numbered 1 to 5, each using one string for both SongName and
 * SmName; level 1 plays at Volume 0.35 and levels 2 to 5 at 0.7.
 */
using UnityEngine;

public class LevelConfig : BaseConfig
{

    public LevelConfig() { }
    public override void InitConfig()
    {
        LevelData level;
        level = new LevelData();
        level.Level = 1;
        level.Volume = 0.35f;

        level.SongName = "Shooting01";
        level.SmName = "Shooting01";
        // Keys run from 1 without gaps, so after InitConfig GetLevelCount returns 5 and every
        // number from 1 to that count can be looked up.
        Config.Add(level.Level, level);


        level = new LevelData();
        level.Level = 2;
        level.SongName = "MaoZiWen";
        level.SmName = "MaoZiWen";
        level.Volume = 0.7f;
        Config.Add(level.Level, level);


        level = new LevelData();
        level.Level = 3;
        level.SongName = "RetroGameLV3";
        level.SmName = "RetroGameLV3";
        level.Volume = 0.7f;
        Config.Add(level.Level, level);


        level = new LevelData();
        level.Level = 4;
        level.SongName = "Notathing2_Full";
        level.SmName = "Notathing2_Full";
        level.Volume = 0.7f;
        Config.Add(level.Level, level);

        level = new LevelData();
        level.Level = 5;
        level.SongName = "Action_Node";
        level.SmName = "Action_Node";
        level.Volume = 0.7f;
        Config.Add(level.Level, level);

    }

}

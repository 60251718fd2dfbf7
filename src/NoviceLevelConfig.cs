/*
 * Defines two novice levels, each with UnitCount 2 at Volume 1: level 1 has UnitCellCount 9 and
 * level 2 has 3.
 */
using UnityEngine;

public class NoviceLevelConfig : BaseConfig
{
    public NoviceLevelConfig() { }
    public override void InitConfig()
    {
        LevelData level;
        level = new LevelData();
        level.Level = 1;
        // Same song and unit settings as level 2 of DelayNoviceLevelConfig; level 2 here matches
        // its level 3.
        level.SongName = "rev_tengoku_000009b8";
        level.SmName = "rev_tengoku_000009b8";
        level.UnitCount = 2;
        level.UnitCellCount = 9;
        level.Volume = 1f;
        Config.Add(level.Level, level);


        level = new LevelData();
        level.Level = 2;
        level.SongName = "rev_tengoku_000009b9";
        level.SmName = "rev_tengoku_000009b9";
        level.UnitCount = 2;
        level.UnitCellCount = 3;
        level.Volume = 1f;
        Config.Add(level.Level, level);

    }

}

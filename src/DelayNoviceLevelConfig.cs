/*
 * Fills the table with three levels, numbered 1 to 3, each at Volume 1 and each using one string
 * for both SongName and SmName; level 1 leaves UnitCount and UnitCellCount unset, while levels 2
 * and 3 set them.
 */
using UnityEngine;

public class DelayNoviceLevelConfig : BaseConfig
{

    public DelayNoviceLevelConfig() { }
    public override void InitConfig()
    {


        LevelData level;
        level = new LevelData();
        level.Level = 1;
        level.SongName = "DelayTest";
        level.SmName = "DelayTest";
        level.Volume = 1f;
        // Dictionary.Add throws on a repeated key, so InitConfig can run only once per instance.
        Config.Add(level.Level, level);

        level = new LevelData();
        level.Level = 2;
        level.SongName = "rev_tengoku_000009b8";
        level.SmName = "rev_tengoku_000009b8";
        level.UnitCount = 2;
        level.UnitCellCount = 9;
        level.Volume = 1f;
        Config.Add(level.Level, level);



        level = new LevelData();
        level.Level = 3;
        level.SongName = "rev_tengoku_000009b9";
        level.SmName = "rev_tengoku_000009b9";
        level.UnitCount = 2;
        level.UnitCellCount = 3;
        level.Volume = 1f;
        Config.Add(level.Level, level);

    }

}

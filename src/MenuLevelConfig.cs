/*
 * Holds one level, number 1, for the menu song at Volume 0.8, so GetLevelCount returns 1.
 */
using UnityEngine;

public class MenuLevelConfig : BaseConfig
{
    public MenuLevelConfig() { }

    public override void InitConfig()
    {
        LevelData level;
        level = new LevelData();
        level.Level = 1;
        level.SongName = "MenuSong";
        level.SmName = "MenuSong";
        level.Volume = 0.8f;
        Config.Add(level.Level, level);
    }
}

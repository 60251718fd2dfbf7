/*
 * Stores LevelData by level number; subclasses fill it in InitConfig, and looking up an absent
 * level throws KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseConfig
{
    protected Dictionary<int, LevelData> Config = new Dictionary<int, LevelData>();

    public BaseConfig() { }
    public virtual void InitConfig() { }



    public LevelData GetLevelDataWithLevel(int _Level)
    {
        return Config[_Level];
    }
    public int GetLevelCount()
    {
        return Config.Count;
    }
}

/*
 * Keeps one player record in a SQLite file under Unity's temporary cache path, plus an in-memory
 * copy in _player that callers read through GetPlayer. One instance is created lazily by
 * getInstance; its constructor opens the database, ensures the table exists and loads or creates
 * the row. Each single-field setter writes one column with a parameterised UPDATE keyed on the
 * cached row's id, then sets the same field on the cached object. DeletePlayer clears both the
 * table and the cache, so the next GetPlayer call inserts a fresh default row.
 */
using UnityEngine.UI;
using UnityEngine;
using SQLite4Unity3d;
using System;
using System.IO;

public class DataServicePlayer
{
    PlayerBean _player;
    SQLiteConnection _connection;
    private static DataServicePlayer _instance;

    private DataServicePlayer()
    {
        var databaseName = "PlayerTable.db";
        // ReadWrite | Create opens the file, creating it if it is missing.
        var filepath = string.Format("{0}/{1}", UnityEngine.Application.temporaryCachePath, databaseName);
        _connection = new SQLiteConnection(filepath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
        // The table must exist before GetPlayer runs Count and First on it.
        _connection.CreateTable<PlayerBean>();
        // A row therefore exists from construction onward.
        _player = GetPlayer();
    }

    public static DataServicePlayer getInstance()
    {
        if (_instance == null)
        {
            _instance = new DataServicePlayer();
        }
        return _instance;
    }

    /// <summary>
    /// 更新角色数据
    /// </summary>
    /// <param name="player"></param>
    public void UpdatePlayer(PlayerBean player)
    {
        if (player == null)
        {
            return;
        }
        // The table is treated as holding a single row: an empty table gets an insert. Otherwise
        // the passed object takes the first row's id so that Update, which matches on the primary
        // key, overwrites that row. For example, if the stored row has id 3 and the argument has
        // id 0, the argument becomes id 3.
        if (_connection.Table<PlayerBean>().Count() == 0)
        {
            _connection.Insert(player);
        }
        else
        {
            player.id = _connection.Table<PlayerBean>().First().id;
            _connection.Update(player);
        }
        // The caller's object becomes the cache, so later changes the caller makes to it show up
        // in GetPlayer.
        _player = player;
    }
    public PlayerBean GetPlayer()
    {
        if (_player == null)
        {
            // An empty table gets a default row, so First below does not throw and a non-null
            // player is returned.
            if (_connection.Table<PlayerBean>().Count() == 0)
            {
                var player = new PlayerBean();
                _connection.Insert(player);
            }
            _player = _connection.Table<PlayerBean>().First();
        }
        return _player;
    }
    public void DeletePlayer()
    {
        // Clearing _player afterwards makes the next GetPlayer recreate a default row.
        if (_connection.Table<PlayerBean>().Count() > 0)//去除空表
        {
            _connection.DeleteAll<PlayerBean>();
        }
        _player = null;
    }

    public void UpdateTotalScore(int totalScore)
    {
        if (GetPlayer() != null)
        {
            // GetPlayer loads or creates the row first, so the column is written even after
            // DeletePlayer.
            string _sql = "update " + "PlayerBean" + " set totalScore = ? where Id = ?";
            _connection.Execute(_sql, totalScore, _player.id);
        }
        // The cached copy is kept equal to the column just written.
        GetPlayer().totalScore = totalScore;
    }

    public void UpdateExp(int exp)
    {
        if(GetPlayer() != null)
        {
            string _sql = "update " + "PlayerBean" + " set exp = ? where Id = ?";
            _connection.Execute(_sql, exp, _player.id);
        }
        GetPlayer().exp = exp;
    }
    /// <summary>
    /// 更新PVE等级
    /// </summary>
    /// <param name="level"></param>
    public void UpdatePveLevel(int level)
    {
        if (GetPlayer() != null)
        {
            string _sql = "update " + "PlayerBean" + " set level = ? where Id = ?";
            _connection.Execute(_sql, level, _player.id);
        }
        GetPlayer().level = level;
    }
    public void UpdatePvpLevel(int level)
    {
        if (GetPlayer() != null)
        {
            string _sql = "update " + "PlayerBean" + " set pvpLevel = ? where Id = ?";
            _connection.Execute(_sql, level, _player.id);
        }
        GetPlayer().pvpLevel = level;
    }

    public void UpdateGender(int num)
    {
        if(GetPlayer() != null)
        {
            string _sql = "update " + "PlayerBean" + " set gender = ? where Id = ?";
            _connection.Execute(_sql, num, _player.id);
        }
        GetPlayer().gender = num;
    }

    public void UpdateAvatarStyle(string style)
    {
        if(GetPlayer() != null)
        {
            string _sql = "update " + "PlayerBean" + " set style = ? where Id = ?";
            _connection.Execute(_sql, style, _player.id);
        }
        GetPlayer().style = style;
    }

    public void UpdateGold(int gold)
    {
        // -1 is ignored, so neither the column nor the cache changes.
        if (gold == -1)
        {
            return;
        }


        if (GetPlayer() != null)
        {
            string _sql = "update " + "PlayerBean" + " set gold = ? where Id = ?";
            _connection.Execute(_sql, gold, _player.id);
        }
        GetPlayer().gold = gold;
    }


    public void UpdateFirstChargeStatus(bool charged)
    {
        if(!charged)
        {
            Debug.Log("Are You Sure to set unlock midi to false???????");
        }
        // This setter checks the cached _player rather than calling GetPlayer. After DeletePlayer
        // the UPDATE is skipped, and the line below creates a default row in the table while
        // setting the flag only on the cached object.
        if(_player != null)
        {
            string _sql = "update " + "PlayerBean" + " set firstCharge = ? where Id = ?";
            _connection.Execute(_sql, charged, _player.id);
        }
        GetPlayer().firstCharge = charged;
    }

    public static bool IsPlayerLogin(PlayerBean player)
    {
        if(player == null)
        {
            return false;
        }
        // A player counts as logged in when username is neither null nor empty.
        return player.username != null && player.username != string.Empty;
    }


}

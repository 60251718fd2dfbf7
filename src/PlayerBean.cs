/*
 * Describes one row of the player table used by DataServicePlayer. Each public property maps to a
 * column, and id is an auto-incremented primary key. The properties hold account and login data,
 * avatar settings, and progress values such as level, exp, gold, total score, PvP level and the
 * first-charge flag.
 */
using UnityEngine;
using SQLite4Unity3d;
using System;

[Serializable]
public class PlayerBean
{
    /// <summary>
    /// Filled in by the database on insert. UpdatePlayer copies the stored row's id onto a new
    /// object so that Update overwrites that row.
    /// </summary>
    [SQLite4Unity3d.PrimaryKey, AutoIncrement]
    public int id { get; set; }

    /// <summary>
    /// 昵称
    /// </summary>
    public string username { get; set; }
    /// <summary>
    /// 密码
    /// </summary>
    public string password { get; set; }
    /// <summary>
    /// token
    /// </summary>
    public string token { get; set; }
    /// <summary>
    /// 登录类型
    /// </summary>
    public string loginType { get; set; }
    public string imei { get; set; }
    public string social_id { get; set; }
    public int uid { get; set; }
    public string language { get; set; }

    public int gender { get; set; }
    public string avatarUrl { get; set; }
    public string style { get; set; }

    public bool isVip { get; set; }
    /// <summary>
    /// 玩家当前闯关等级
    /// </summary>
    public int level { get; set; }
    /// <summary>
    /// 经验
    /// </summary>
    public int exp { get; set; }
    public float progress { get; set; }

    /// <summary>
    /// 金币数
    /// </summary>
    public int gold { get; set; }
    /// <summary>
    /// 总分数
    /// </summary>
    public int totalScore { get; set; }

    public int pvpLevel { get; set; }
    public bool firstCharge { get; set; }
    /// <summary>
    /// Puts every field into one multi-line string, printing gold under the label coinsCount.
    /// </summary>
    public override string ToString()
        => $"Id: {id}, userName: {username}, password: {password}, token: {token}\nloginType: {loginType}, imei: {imei}, password: {password}, socialId: {social_id}" +
        $"\nuid: {uid}, language: {language}, gender: {gender}, style: {style}" +
        $"\navatarUrl: {avatarUrl}" +
        $"\nisVip: {isVip}, pvpLevel: {pvpLevel}, exp: {exp}, coinsCount: {gold}" +
        $"\ntotalScore: {totalScore}, pvpLevel:{pvpLevel}, fistCharge:{firstCharge}";
}

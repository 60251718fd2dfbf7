/*
 * A row type for a SQLite table that holds a best score per auto-incremented id.
 */
using UnityEngine;
using SQLite4Unity3d;

[System.Serializable]
public class Score
{
	[SQLite4Unity3d.PrimaryKey, AutoIncrement]
	public int id { get ; set ; }
	public int bestScore { get; set; }

    public override string ToString() => $"Id: {id}, userName: {bestScore}";
}

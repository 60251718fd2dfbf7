// Stand-in for SQLite4Unity3d, handing on to the sqlite-net-pcl package, which does the work.
// sqlite-net honours only its own attributes, so CreateTable keys the [PrimaryKey, AutoIncrement] id
// column through its implicit auto-increment key.
using System;

namespace SQLite4Unity3d
{
	[Flags]
	public enum SQLiteOpenFlags { ReadOnly = 1, ReadWrite = 2, Create = 4 }

	[AttributeUsage(AttributeTargets.Property)]
	public class PrimaryKeyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Property)]
	public class AutoIncrementAttribute : Attribute { }

	public class SQLiteConnection : SQLite.SQLiteConnection
	{
		public SQLiteConnection(string databasePath, SQLiteOpenFlags openFlags) : base(databasePath, (SQLite.SQLiteOpenFlags)openFlags) { }

		public SQLite.CreateTableResult CreateTable<T>()
		{
			return base.CreateTable<T>(SQLite.CreateFlags.ImplicitPK | SQLite.CreateFlags.AutoIncPK);
		}
	}
}

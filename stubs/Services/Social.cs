// Stand-in for Unity's social API (UnityEngine.SocialPlatforms) and the Play Games sign-in and
// leaderboard service (GooglePlayGames). The service is not rebuilt: the local player of this machine
// signs in, and each player's best score per leaderboard is kept with its date in leaderboard.txt in
// Application.persistentDataPath, so that it lasts between runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today = 0, Week = 1, AllTime = 2 }
	public enum UserScope { Global = 0, FriendsOnly = 1 }

	public struct Range
	{
		public int from, count;
		public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; }
	}

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		Texture2D image { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		string userID { get; }
		long value { get; }
		int rank { get; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		UserScope userScope { get; set; }
		TimeScope timeScope { get; set; }
		Range range { get; set; }
		IScore localUserScore { get; }
		uint maxRange { get; }
		IScore[] scores { get; }
		void SetUserFilter(string[] userIDs);
		void LoadScores(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>Before a platform is active nobody is signed in.</summary>
		public static ISocialPlatform Active { get; set; }
		/// <summary>
		/// With no active platform, each read makes a new PlayGamesPlatform whose player is signed
		/// out, so an Authenticate made through it does not last; Unity's own Social API falls back
		/// to a default platform instead.
		/// </summary>
		public static ILocalUser localUser { get { return Active != null ? Active.localUser : new GooglePlayGames.PlayGamesPlatform().localUser; } }
		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { Active.LoadUsers(userIDs, callback); }
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new PlayGamesClientConfiguration();
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>Saved games are not used by the game; the namespace is named by GameSocialManager.</summary>
	public interface ISavedGameClient { }
}

namespace GooglePlayGames
{
	using UnityEngine;
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform : ISocialPlatform
	{
		internal static PlayGamesPlatform instance;
		readonly Player player = new Player();

		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }
		/// <summary>
		/// The configuration is ignored and a fresh platform replaces any existing one, whereas the
		/// Play Games plugin builds its client from that configuration.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform(); }
		public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }

		public ILocalUser localUser { get { return player; } }
		public void SignOut() { player.authenticated = false; }

		/// <summary>Keeps the player's best score for the board, with the date it was made.</summary>
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!player.authenticated) { callback(false); return; }
			var kept = Store.Load();
			var mine = kept.FirstOrDefault(s => s.board == board && s.userID == player.id);
			if (mine == null || mine.value < score)
			{
				kept.Remove(mine);
				kept.Add(new Score { board = board, userID = player.id, userName = player.userName, value = score, date = DateTime.Now });
				Store.Save(kept);
			}
			callback(true);
		}

		public ILeaderboard CreateLeaderboard() { return new Leaderboard { platform = this }; }

		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			var kept = Store.Load();
			callback(userIDs.Distinct().Select(id => (IUserProfile)new Profile
			{
				id = id,
				userName = id == player.id ? player.userName : kept.Where(s => s.userID == id).Select(s => s.userName).FirstOrDefault() ?? id
			}).ToArray());
		}

		class Profile : IUserProfile
		{
			public string userName { get; set; }
			public string id { get; set; }
			public Texture2D image { get; } = new Texture2D(1, 1) { name = "avatar" };
		}

		class Player : Profile, ILocalUser
		{
			public Player() { id = "local-" + Environment.UserName; userName = Environment.UserName; }
			public bool authenticated { get; set; }
			/// <summary>
			/// Sign-in succeeds at once with no prompt and calls back before returning, whereas the
			/// real service shows its sign-in flow and can report failure.
			/// </summary>
			public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
		}

		internal class Score : IScore
		{
			public string board, userName;
			public string userID { get; set; }
			public long value { get; set; }
			public int rank { get; set; }
			public DateTime date { get; set; }
		}

		class Leaderboard : ILeaderboard
		{
			public PlayGamesPlatform platform;
			string[] filter;
			public string id { get; set; }
			public UserScope userScope { get; set; }
			public TimeScope timeScope { get; set; } = TimeScope.AllTime;
			public Range range { get; set; } = new Range(1, 10);
			public IScore localUserScore { get; private set; }
			public uint maxRange { get; private set; }
			public IScore[] scores { get; private set; } = new IScore[0];
			public void SetUserFilter(string[] userIDs) { filter = userIDs; }

			/// <summary>Ranks the kept scores of this board in the time scope by value, then takes the range or the filtered users.</summary>
			public void LoadScores(Action<bool> callback)
			{
				if (!platform.player.authenticated) { callback(false); return; }
				DateTime now = DateTime.Now;
				var ranked = Store.Load().Where(s => s.board == id)
					.Where(s => timeScope == TimeScope.AllTime || (timeScope == TimeScope.Today ? s.date.Date == now.Date : s.date > now.AddDays(-7)))
					.Where(s => userScope == UserScope.Global || s.userID == platform.player.id)
					.OrderByDescending(s => s.value).ToList();
				for (int i = 0; i < ranked.Count; i++) ranked[i].rank = i + 1;
				maxRange = (uint)ranked.Count;
				localUserScore = ranked.FirstOrDefault(s => s.userID == platform.player.id) ?? new Score { board = id, userID = platform.player.id, userName = platform.player.userName };
				scores = (filter != null ? ranked.Where(s => filter.Contains(s.userID)) : ranked.Skip(range.from - 1).Take(range.count)).ToArray();
				callback(true);
			}
		}

		/// <summary>leaderboard.txt: board, user id, user name, value and date, tab-separated, a score a line.</summary>
		static class Store
		{
			static string File() { return Path.Combine(Application.persistentDataPath, "leaderboard.txt"); }
			public static List<Score> Load()
			{
				if (!System.IO.File.Exists(File())) return new List<Score>();
				return System.IO.File.ReadAllLines(File()).Select(l => l.Split('\t')).Where(p => p.Length == 5).Select(p => new Score
				{
					board = p[0], userID = p[1], userName = p[2], value = long.Parse(p[3], CultureInfo.InvariantCulture),
					date = DateTime.Parse(p[4], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
				}).ToList();
			}
			public static void Save(List<Score> kept)
			{
				System.IO.File.WriteAllLines(File(), kept.Select(s => string.Join("\t", s.board, s.userID, s.userName,
					s.value.ToString(CultureInfo.InvariantCulture), s.date.ToString("o", CultureInfo.InvariantCulture))));
			}
		}
	}
}

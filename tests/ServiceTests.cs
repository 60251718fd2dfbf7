/*
 * Exercises the game's outside services: leaderboard posting and display, rewarded and
 * interstitial ads, the SQLite player store, and the log file. Each test calls the service
 * directly and reads the result back from the UI, ad callbacks, the database file or the log
 * buffer.
 */
using System.IO;
using System.Linq;
using belvolor.LogSystem;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class ServiceTests : Play
{
	[Fact]
	public void PostedScoreShowsOnTheAllTimeBoardAsThePlayersRowAtRankOne()
	{
		Open("GameMenu");
		EngineHost.RunSeconds(0.5f);
		Assert.True(GameSocialManager.Authenticated());
		GameSocialManager.PostScore(1234);
		// The lower score posted second does not replace 1234, which the board shows as the
		// player's row at rank 1.
		GameSocialManager.PostScore(800);

		Do("click LeaderBoardButton", "click AllTime");
		var me = Named("MyItem").transform;
		Assert.Equal(new[] { "1", "1234" }, new[] { "Text_Ranking", "Text_Score" }.Select(n => me.Find(n).GetComponent<UnityEngine.UI.Text>().text));
		var row = Named("ScoreItem(Clone)").transform;
		Assert.Equal("1234", row.Find("Text_Score").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(Social.localUser.userName, row.Find("Text_Name").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Single(EngineHost.Live(), g => g.name == "ScoreItem(Clone)");

		GameSocialManager.SignOut();
		Assert.False(GameSocialManager.Authenticated());
		// A score posted while signed out is not kept; after signing back in, the weekly board
		// still shows 1234.
		GameSocialManager.PostScore(5000);
		GameSocialManager.Authenticating(null);
		Do("click Weekly");
		Assert.Equal("1234", me.Find("Text_Score").GetComponent<UnityEngine.UI.Text>().text);

		// Empty score data hides the player's row.
		Find<LeaderBoardUI>().ReceiveScoreData(new UnityEngine.SocialPlatforms.IScore[0], new UnityEngine.SocialPlatforms.IUserProfile[0], null);
		Assert.False(Named("MyItem").activeSelf);
	}

	[Fact]
	public void AdsReportTheRewardAndTheCloseAndShowNothingUnloaded()
	{
		Open("GameMenu");
		var ads = Find<GoogleMobileAdsScript>();
		bool? rewarded = null;
		int closed = 0;
		ads.RewardAdsCloseAction = r => rewarded = r;
		ads.InterstitialAdsCloseAction = () => closed++;

		Assert.True(ads.RewardAdIsLoaded());
		ads.ShowRewardAd();
		Assert.True(rewarded);
		Assert.True(ads.ShowInterstitialAds());
		Assert.Equal(1, closed);

		// The next interstitial load fails with this message, so showing returns false, the close
		// action is not called, and the message appears in the captured output.
		MobileAds.FailNextLoad("no fill");
		ads.RequestInterstitial();
		Assert.False(ads.ShowInterstitialAds());
		Assert.Equal(1, closed);
		Assert.Contains("no fill", output.ToString());
	}

	[Fact]
	public void PlayerStoreKeepsOneRowInTheSqliteFile()
	{
		var store = DataServicePlayer.getInstance();
		store.DeletePlayer();
		var player = store.GetPlayer();
		Assert.False(DataServicePlayer.IsPlayerLogin(player));

		store.UpdatePlayer(new PlayerBean { username = "panda", gold = 10 });
		store.UpdateGold(50);
		store.UpdateGold(-1);
		store.UpdateTotalScore(321);

		var rows = Rows();
		// Several updates still leave exactly one row in the file.
		Assert.Single(rows);
		Assert.Equal(("panda", 50, 321), (rows[0].username, rows[0].gold, rows[0].totalScore));
		Assert.True(DataServicePlayer.IsPlayerLogin(store.GetPlayer()));

		store.DeletePlayer();
		// Even after DeletePlayer, a score update leaves a single row.
		store.UpdateTotalScore(77);
		Assert.Equal(77, Rows().Single().totalScore);
	}

	static System.Collections.Generic.List<PlayerBean> Rows()
	{
		// Reads the table straight from the database file rather than through the store.
		using (var file = new SQLite.SQLiteConnection(Path.Combine(Application.temporaryCachePath, "PlayerTable.db")))
			return file.Query<PlayerBean>("select * from PlayerBean");
	}

	[Fact]
	public void LogMessagesReachTheFileAndAreReadBack()
	{
		LogManager.sb.Clear();
		LogManager.OnLog("first message");
		LogManager.OnLogError("second message");
		LogManager.WriteLogToFile();
		Assert.Contains("second message", File.ReadAllText(Path.Combine(Application.persistentDataPath, "log.txt")));

		LogManager.sb.Clear();
		// InitLog reloads the file into the buffer, with the two messages in logged order,
		// separated by CRLF.
		LogManager.InitLog();
		Assert.StartsWith("first message\r\nsecond message", LogManager.sb.ToString());
	}
}

using System.Collections.Generic;


/// <summary>
/// Game evaluation system.
/// </summary>
public class GameEvaluationSystem {
    //阻碍音符基础分配 
    private const int CONFIG_MISS_BASICS_SCORE = 0;
    /// <summary>
    /// MISS scores nothing, both normal and for heavy notes, because both MISS constants are 0.
    /// </summary>
    private const int CONFIG_BAD_BASICS_SCORE = 1;
    private const int CONFIG_PERFECT_BASICS_SCORE = 3;
    //阻碍音符特殊处理
    private const int CONFIG_SHOWTIME_MISS_BASICS_SCORE = 0;
    private const int CONFIG_SHOWTIME_BAD_BASICS_SCORE = 5;
    private const int CONFIG_SHOWTIME_PERFECT_BASICS_SCORE = 30;

    //Combo基础分配
    private const int CONFIG_COMBO_BASICS_SCORE = 2;
    //Combo特殊处理
    private const int CONFIG_COMBO_EXTRA_BASICS_SCORE = 60;
    //每打出几个combo给予奖励
    private const int CONFIG_COMBO_EXTRA_COUNT = 20;


    /// <summary>
    /// Gets the game score.
    /// </summary>
    /// <returns>The game score.</returns>
    /// <param name="evaluationStruct">Evaluation struct.</param>
    public static int GetGameScore(EvaluationStruct evaluationStruct) {


        //本场总分 = MISS得分 + BAD得分 + PERFECT得分 + SHOWTIME_MISS得分 + SHOWTIME_BAD得分 +
        // SHOWTIME_PERFECT得分 + 连击得分 + 连击奖励

        //1,计算 MISS 计分

        int scoreMISS = evaluationStruct.MISS * CONFIG_MISS_BASICS_SCORE;

        //2,计算 BAD 计分
        int scoreBAD = evaluationStruct.BAD * CONFIG_BAD_BASICS_SCORE;

        //3,计算 PERFECT 计分
        int scorePERFECT = evaluationStruct.PERFECT * CONFIG_PERFECT_BASICS_SCORE;

        //4,阻碍音符MISS特殊计分
        int scoreShowTimeMISS = evaluationStruct.SHOWTIME_MISS * CONFIG_SHOWTIME_MISS_BASICS_SCORE;

        //5,阻碍音符BAD特殊计分
        int scoreShowTimeBAD = evaluationStruct.SHOWTIME_BAD * CONFIG_SHOWTIME_BAD_BASICS_SCORE;

        //6,阻碍音符PERFECT特殊计分
        int scoreShowTimePERFECT = evaluationStruct.SHOWTIME_PERFECT * CONFIG_SHOWTIME_PERFECT_BASICS_SCORE;

        //7,总连击计分
        int scoreCombo = evaluationStruct.TOTALCOMBO * CONFIG_COMBO_BASICS_SCORE;

        //8,最高连击计分
        int scoreMaxCombo = evaluationStruct.MAXCOMBO / CONFIG_COMBO_EXTRA_COUNT * CONFIG_COMBO_EXTRA_BASICS_SCORE;

        //本场总分 = MISS得分 + BAD得分 + PERFECT得分 + SHOWTIME_MISS得分 + SHOWTIME_BAD得分 + SHOWTIME_PERFECT得分 + 连击得分 + 连击奖励

        int gameScore = scoreMISS + scoreBAD + scorePERFECT +
            scoreShowTimeMISS + scoreShowTimeBAD + scoreShowTimePERFECT +
            scoreCombo + scoreMaxCombo;

        // For example, BAD 2, PERFECT 10, SHOWTIME_PERFECT 1, TOTALCOMBO 12 and MAXCOMBO 45 give 2
        // + 30 + 30 + 24 + (45 / 20 = 2) × 60 = 206. The combo bonus counts only whole blocks of
        // 20.
        return gameScore;
    }

    //总分为 300分 + 阻碍音符得分 + PERFECT得分 + 额外分数 
    public static int GetSongTotalScore(NoteData noteData) {
        // Every NotesValue must parse as an int, or int.Parse throws. HeavyLeft and HeavyRight
        // count as heavy notes and everything else as normal.
        int showNote = 0;//阻碍音符个数
        int normalNote = 0;//正常音符个数
        int totalScore = 0;//总分数
        List<List<Notes>> bars = noteData.bars;
        //遍历每个音符
        for (int i = 0; i < bars.Count; i++) {
            List<Notes> barsNotes = bars[i];
            for (int j = 0; j < barsNotes.Count; j++) {
                BeatData beatData = AnalysisBeatValue(int.Parse(barsNotes[j].NotesValue));
                if (beatData.BodyType == (int)BodyType.HeavyLeft || beatData.BodyType == (int)BodyType.HeavyRight) {
                    ++showNote;
                } else {
                    ++normalNote;
                }
            }
        }
        //Miss = 0 Bad = 1 Perfect = 3;
        //普通音符
        //解算总分    
        totalScore = CONFIG_PERFECT_BASICS_SCORE * normalNote + CONFIG_SHOWTIME_PERFECT_BASICS_SCORE * showNote + (normalNote + showNote - 1) + 300;

        // For example, 10 normal and 2 heavy notes give 30 + 60 + 11 + 300 = 401. An empty chart
        // gives 299.
        return totalScore;
    }

    /// <summary>
    /// Gets the star level.
    /// </summary>
    /// <returns>The star level.</returns>
    /// <param name="_score">Score.</param>
    public static int GetStarLevel(int _score) {
        //小于60分为0星
        if (_score < CONFIG_COMBO_EXTRA_BASICS_SCORE) {
            // The 1-star cutoff reuses the combo bonus constant (60), so changing that bonus moves
            // it. Bands are: below 60 is 0 stars, 60–75 is 1, 76–89 is 2, and 90 and above is 3.
            return 0;
        }
        //大于等于60分  小于等于75为1星
        if (_score >= CONFIG_COMBO_EXTRA_BASICS_SCORE && _score <= 75) {
            return 1;
        }
        //大于75小于90为2星
        if (_score > 75 && _score < 90) {
            return 2;
        }
        //大于等于90分为3星
        return 3;
    }

    //解析value值
    public static BeatData AnalysisBeatValue(int value) {
        // Each decimal digit is one field, lowest digit first. For example, 1234567 gives BodyType
        // 7, ActionType 6, FlyTime 5, Animation_1 4, Music_1 3, Animation_2 2, Music_2 1.
        BeatData beatdata = new BeatData {
            BodyType = value % 10,
            ActionType = ((value / 10) % 10),
            FlyTime = ((value / 100) % 10),
            Animation_1 = ((value / 1000) % 10),
            Music_1 = ((value / 10000) % 10),
            Animation_2 = ((value / 100000) % 10),
            Music_2 = ((value / 1000000) % 10)
        };
        return beatdata;
    }
}

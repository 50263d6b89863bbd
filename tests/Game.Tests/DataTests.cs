/*
 * Checks the game's own table and language loaders against the shipped data.
 * GameSystem.Instance.TableLoad fills the stage, monster and weapon tables and LangPack.LoadTable
 * reads the texts, and each assertion is a lookup the game makes. The second test builds single
 * rows from hand-written JSON to see how the row parsers treat edge entries. It borrows respawn
 * data from the loaded table, so TableLoad has to run before those rows are used.
 */
using System.Linq;
using Xunit;

// The shipped tables and language pack, read by the game's own loaders.
public class DataTests : GameTest
{
    [Fact]
    public void TablesAndLanguageLoadAndAnswerTheLookupsTheGameUses()
    {
        GameSystem.Instance.TableLoad();
        LangPack.LoadTable();

        // GetStageData maps any stage inside a row's range to that row, so stages 1 and 10 share
        // the first row, 11 opens the next, and 99999, past every range, lands on the row starting
        // at 51.
        Assert.Equal(1, StageTable.GetStageData(1).startStage);
        Assert.Equal(1, StageTable.GetStageData(10).startStage);
        Assert.Equal(11, StageTable.GetStageData(11).startStage);
        Assert.Equal(51, StageTable.GetStageData(99999).startStage);   // past the ranges: the last row

        // Ids 0 and -1 are real rows, not misses: each comes back with its own id.
        Assert.Equal(0, MonsterTable.GetMonsterData(0).monsterID);
        Assert.Equal(-1, MonsterTable.GetMonsterData(-1).monsterID);
        // Sorted first, so the check holds whatever order modelList keeps.
        Assert.Equal(new[] { "bow", "gun" }, WeaponTable.modelList.OrderBy(m => m));

        var stage1 = StageTable.GetStageData(1).GetRespawnInfos(1);
        Assert.Equal(3, stage1.Count);                                  // respawn row 1, stage_1 = 3/0/0/0/0
        Assert.All(stage1, r => Assert.Equal(StageData.AppearGroup.Group_A, r.appearGroup));
        var boss = StageTable.GetStageData(10).GetRespawnInfos(10);
        Assert.Single(boss);
        Assert.True(boss[0].monsterData.isBoss);
        // Stages 11 and 50 are the two ends of the 11-50 row, so they must give the two ends of
        // its level range, 2 and 10.
        Assert.Equal(new[] { 2, 10 }, new[] { 11, 50 }.Select(s => StageTable.GetStageData(s).GetMonsterLevel(s)));   // row 11-50, lv 2-10

        // Each pass stores the key's text in the slot of the current language and then switches
        // language, so two passes fill both slots; the two-slot array means the languages used
        // here must index as 0 and 1.
        string[] texts = new string[2];
        for (int i = 0; i < 2; i++)
        {
            texts[(int)LangPack.langType] = LangPack.Get("ads_not_ready");
            LangPack.ChangeLangType();
        }
        // '가' to '힣' is the Unicode block of Hangul syllables, so the Korean text must hold at
        // least one Korean syllable.
        Assert.Contains(texts[(int)LangPack.LangType.KOR], c => c >= '가' && c <= '힣');
        Assert.Matches("^[ -~]+$", texts[(int)LangPack.LangType.ENG]);
        // An unknown key comes back as the key itself rather than null or empty.
        Assert.Equal("no_such_key", LangPack.Get("no_such_key"));
    }

    // rows the loaders read as written: a blank appear entry is skipped, one level group spans the buy count
    [Fact]
    public void ABlankAppearEntryOrASingleLevelGroupStillLoads()
    {
        GameSystem.Instance.TableLoad();
        // The entry "/3" has an empty part before the slash, and every respawn info built from it
        // must still be monster 3.
        StageData stage = new StageData(new JSONObject("{\"id\":9,\"start_stage\":1,\"end_stage\":10,\"appear_group_1\":\"/3\"}"));
        // The hand-made row has no respawn data of its own, so it takes row 1's.
        stage.respawnData = StageTable.GetStageData(1).respawnData;
        Assert.All(stage.GetRespawnInfos(1), r => Assert.Equal(3, r.monsterData.monsterID));

        // lv_group "1,10" is a single level group, and lockoff_stage holds a single entry, 5.
        ProductData product = new ProductData(new JSONObject("{\"id\":\"upgrade_weapon\",\"product_type\":\"skill_upgrade\",\"buy_count\":10,\"lv_group\":\"1,10\",\"lockoff_stage\":\"5\"}"));
        // Buy count 10, the top of the only group, still maps to the one lock-off stage, 5.
        Assert.Equal(5, product.lockoffStage(10));
        Assert.False(product.isLockOff(2, 4));
    }
}

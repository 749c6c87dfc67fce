/*
 * Checks that saves persist across real runs by starting the host as a separate dotnet process on
 * its own data folder twice: the first run must write a default save, the test edits that file,
 * and the second run must load it and write it again. ProgressRulesTests checks allegiance, rank
 * and stage-unlock rules in process, each test starting from a new save.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
    private static void RunHost(string dataDir)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Host.dll") + " MainMenu 3")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        // The child process is pointed at its own folder, so its save is the one the test reads
        // and edits.
        start.Environment["GAME_DATA_DIR"] = dataDir;
        using var process = Process.Start(start);
        // Output is read to the end before WaitForExit, which avoids a hang when a redirected
        // output buffer fills.
        Assert.Contains("[FMOD] start " + SoundConfiguration.MenuMusic, process.StandardOutput.ReadToEnd());
        process.WaitForExit();
        Assert.Equal(0, process.ExitCode);
    }

    [Fact]
    public void FirstRunMakesASaveThatTheNextRunLoads()
    {
        // A subfolder keeps the host's files apart from the in-process ppd.rhr in DataDir.
        var dataDir = Path.Combine(TestHost.DataDir, "runs");
        var savePath = Path.Combine(dataDir, "ppd.rhr");

        RunHost(dataDir);
        var save = JsonUtility.FromJson<PlayerSave>(File.ReadAllText(savePath));
        // A first run unlocks only the first of four characters, holds no materials and equips
        // three starting weapons.
        Assert.Equal(new[] { true, false, false, false }, save.CharactersUnlocked);
        Assert.All(save.Materials, m => Assert.Equal(0, m.Amount));
        Assert.Equal(3, save.Loadout.Count);
        Assert.All(save.Loadout, w => Assert.True(w.InitialWeapon));
        Assert.Contains("\"HaveSave\"", File.ReadAllText(Path.Combine(dataDir, "PlayerPrefs.json")));

        save.SetCurrency(ECurrencyType.SoftCurrency, 123);
        save.MusicVolume = 0.25f;
        File.WriteAllText(savePath, JsonUtility.ToJson(save, true));
        // The time before the second run proves that run rewrote the file.
        var written = File.GetLastWriteTimeUtc(savePath);
        RunHost(dataDir);

        Assert.True(File.GetLastWriteTimeUtc(savePath) > written, "the run's end saves through SaveOnQuit");
        var loaded = JsonUtility.FromJson<PlayerSave>(File.ReadAllText(savePath));
        Assert.Equal(123, loaded.GetCurrencyValue(ECurrencyType.SoftCurrency));
        Assert.Equal(0.25f, loaded.MusicVolume);
        Assert.Equal(save.Loadout, loaded.Loadout);
        Assert.Equal(save.RuntimeWeapons.ConvertAll(w => w.Sheet), loaded.RuntimeWeapons.ConvertAll(w => w.Sheet));
    }
}

public class ProgressRulesTests
{
    private static readonly PowerLevelBalance Balance = Resources.Load<PowerLevelBalance>("PowerLevelBalance");

    /// <summary>
    /// xUnit makes a new instance per test, so every test starts on a newly generated save.
    /// </summary>
    public ProgressRulesTests()
    {
        GlobalStatsManager.GenerateNewSaveData();
    }

    [Fact]
    public void RebelRankAndPowerLevelFollowAllegiance()
    {
        // AllegianceLevelReqSum[2] is the total needed for level 2: one less gives level 1,
        // exactly that gives level 2.
        Assert.Equal(1, GlobalStatsManager.GetAllegianceLevel(Balance.AllegianceLevelReqSum[2] - 1));
        Assert.Equal(2, GlobalStatsManager.GetAllegianceLevel(Balance.AllegianceLevelReqSum[2]));
        Assert.Equal(0, GlobalStatsManager.RebelRank());

        GlobalStatsManager.ReceiveCurrency(ECurrencyType.Allegiance, Balance.AllegianceLevelReqSum[3]);
        Assert.Equal(3, GlobalStatsManager.RebelRank());
        Assert.Equal(Balance.GetPowerLevel(3), GlobalStatsManager.PowerLevel.Value);

        // Taking one away drops the total below level 3's sum, so the power level falls back to
        // level 2's.
        GlobalStatsManager.ConsumeCurrency(ECurrencyType.Allegiance, 1);
        Assert.Equal(Balance.GetPowerLevel(2), GlobalStatsManager.PowerLevel.Value);
    }

    [Fact]
    public void CompletingAStageUnlocksAndSavesTheNext()
    {
        GlobalStatsManager.SelectArea(0);
        GlobalStatsManager.SelectedStage = GlobalStatsManager.AllStages[0];
        Assert.False(GlobalStatsManager.GetLevelUnlockFromCurrentArea(1));

        GlobalStatsManager.LevelCompleted();

        Assert.True(GlobalStatsManager.GetLevelCompleteFromCurrentArea(0));
        Assert.True(GlobalStatsManager.GetLevelUnlockFromCurrentArea(1));
        // LevelCompleted has already written the save to DataDir, so the next stage is unlocked on
        // disk as well.
        var saved = JsonUtility.FromJson<PlayerSave>(File.ReadAllText(Path.Combine(TestHost.DataDir, "ppd.rhr")));
        Assert.True(saved.StagesUnlocked[1]);
    }

    [Fact]
    public void AStageNeedsItsRebelRank()
    {
        GlobalStatsManager.SelectArea(1);
        var stage = GlobalStatsManager.GetLevelFromCurrentArea(0);
        GlobalStatsManager.PlayerSave.StagesUnlocked[GlobalStatsManager.AllStages.IndexOf(stage)] = true;
        // The stage is unlocked on the save, yet its rank requirement is unmet, so it stays
        // unplayable until allegiance is received.
        Assert.False(GlobalStatsManager.GetLevelRebelRankUnlock(0));
        Assert.False(GlobalStatsManager.GetLevelUnlockFromCurrentArea(0));

        GlobalStatsManager.ReceiveCurrency(ECurrencyType.Allegiance, Balance.AllegianceLevelReqSum[stage.AllegianceLevelToUnlock - 1]);

        Assert.True(GlobalStatsManager.GetLevelUnlockFromCurrentArea(0));
    }
}

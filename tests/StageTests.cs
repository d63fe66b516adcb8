using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class StageTests
{
    private static void PlayAndClear(Scene scene, int stageIndex)
    {
        scene.stageManager.StageModeStart(stageIndex);
        Engine.Run(3.5f);
        Assert.Equal(stageIndex + 1, scene.stageManager.stageNum);
        for (int i = 0; i < GameManager.blockPool.Count; i++)
        {
            GameManager.blockPool[i].SetActive(false);
        }
        scene.gameManager.StageClearCheck();
        Engine.Run(2f);
    }

    [Fact]
    public void ClearingStage349UnlocksTheLastStageAndClearingItAdvancesNothing()
    {
        PlayerPrefs.DeleteAll();
        ObscuredPrefs.SetInt("CLEAR_STAGE", 472);
        Scene scene = TestScene.Launch(false);
        Engine.Run(1f);
        Assert.False(scene.stageManager.stageLabel[349].activeSelf);

        PlayAndClear(scene, 348);
        Assert.Equal(473, ObscuredPrefs.GetInt("CLEAR_STAGE", 0));
        Assert.True(scene.stageManager.stageLabel[349].activeSelf);

        PlayAndClear(scene, 349);
        Assert.Equal(473, ObscuredPrefs.GetInt("CLEAR_STAGE", 0));
    }
}

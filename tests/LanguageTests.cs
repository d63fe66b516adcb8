/*
 * Checks language choice: on first run the scene picks a language from the device culture and
 * saves its index under LANGUAGE, and LanguageSet swaps texts, fonts, prices, titles, share text
 * and button sets across several managers. LaunchIn sets the UI culture only for launch and the
 * first 0.1 s. The asserts tie index 0 to English, 1 to simplified Chinese, 2 to traditional
 * Chinese and 3 to Korean.
 */
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class LanguageTests
{
    private static Scene LaunchIn(string culture)
    {
        CultureInfo machine = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        Scene scene = TestScene.Launch(true);
        Engine.Run(0.1f);
        // Putting the machine's culture back before returning keeps it from leaking into other
        // tests in the same process.
        CultureInfo.CurrentUICulture = machine;
        return scene;
    }

    [Fact]
    public void TheFirstRunFollowsTheDeviceLanguageAndAChosenLanguageDressesTheScreensAndIsKept()
    {
        Scene scene = LaunchIn("ko-KR");
        StringManager strings = scene.stringManager;
        Assert.Equal("무한 모드", strings.neonString[0].text);
        // 15 is only the fallback for a missing key; the saved index for Korean is 3.
        Assert.Equal(3, ObscuredPrefs.GetInt("LANGUAGE", 15));

        strings.LanguageSet(1);
        Assert.Equal("无尽模式", strings.neonString[0].text);
        // Simplified Chinese puts font 1 on the string labels and also on labels owned by the
        // stage and game managers.
        Assert.Same(strings.font[1], strings.neonString[38].font);
        Assert.Same(strings.font[1], scene.stageManager.stageLevelLabel[2].font);
        Assert.Same(strings.font[1], scene.gameManager.bestScoreLabel.font);
        Assert.Equal("¥648", strings.priceLabel[5].text);
        Assert.True(strings.title[1].activeSelf);
        Assert.Equal("街机打砖块，弹出炫彩旋律！", scene.uniShare.ShareText);
        Assert.True(strings.facebookButton[1].activeSelf);
        Assert.False(strings.facebookButton[2].activeSelf);
        // The chosen language's label is fully opaque, while the others drop to 0.4.
        Assert.Equal(1f, strings.languageLabel[1].color.a);
        Assert.Equal("关卡", strings.stage);
        Assert.Equal("最高分", strings.best);

        // Launching without a reset keeps the saved prefs, so the chosen language survives a
        // restart.
        scene = TestScene.Launch(false);
        Engine.Run(0.1f);
        Assert.Equal("无尽模式", scene.stringManager.neonString[0].text);
    }

    [Fact]
    public void EachDeviceLanguagePicksItsCodeAndLeavingSimplifiedChineseRestoresTheDefaults()
    {
        string[] cultures = { "en-US", "zh-CN", "zh-TW" };
        string[] words = { "Endless Mode", "无尽模式", "無盡模式" };
        Scene scene = null;
        for (int i = 0; i < 3; i++)
        {
            scene = LaunchIn(cultures[i]);
            Assert.Equal(words[i], scene.stringManager.neonString[0].text);
            Assert.Equal(i, ObscuredPrefs.GetInt("LANGUAGE", 15));
        }

        StringManager strings = scene.stringManager;
        // Picking simplified Chinese and then Korean must undo every Chinese-only change: the
        // default title, dollar prices, the first Facebook button set and the dimmed labels.
        strings.LanguageSet(1);
        strings.LanguageSet(3);
        Assert.True(strings.title[0].activeSelf);
        Assert.False(strings.title[1].activeSelf);
        Assert.Equal("$0.99", strings.priceLabel[0].text);
        Assert.True(strings.facebookButton[0].activeSelf);
        Assert.False(strings.facebookButton[1].activeSelf);
        Assert.Equal(0.4f, strings.languageLabel[0].color.a);
        Assert.Equal(0.4f, strings.languageLabelBox[1].color.a);
    }
}

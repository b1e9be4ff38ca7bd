using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : TestBase
{
    private static MainScript MakeModePicker()
    {
        var picker = new GameObject("ModePicker");
        picker.SetActive(false);
        var main = picker.AddComponent<MainScript>();
        main.ModeElements = new MainScript.Elements[12];
        for (int i = 0; i < main.ModeElements.Length; i++)
            main.ModeElements[i] = new MainScript.Elements { e = new[] { new GameObject("Mode" + i) } };
        main.GameModeText = Make<Text>("GameModeText");
        main.RecordText = Make<Text>("RecordText");
        main.StartBtn = Make<Button>("StartBtn");
        picker.SetActive(true);
        Host.Frame();
        return main;
    }

    [Fact]
    public void J1_ModePickerCyclesTheReachableModes()
    {
        SaveSystem.SetInt("offlinerecord", 3);
        var main = MakeModePicker();
        Assert.Equal("训练", main.GameModeText.text);

        main.NextSelectMode();
        Assert.Equal("开始普通模式", main.GameModeText.text);
        Assert.Equal("最好成绩: 3 获胜", main.RecordText.text);
        Assert.True(main.ModeElements[1].e[0].activeSelf);
        Assert.False(main.ModeElements[0].e[0].activeSelf);

        main.NextSelectMode();
        main.NextSelectMode();
        Assert.Equal(10, PlayerPrefs.GetInt("Mode"));
        main.NextSelectMode();
        Assert.Equal(0, PlayerPrefs.GetInt("Mode"));
        main.PrevSelectMode();
        Assert.Equal(10, PlayerPrefs.GetInt("Mode"));
        Assert.Equal("僵尸感染", main.GameModeText.text);
        Assert.True(main.StartBtn.interactable);
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : TestBase
{
    [Fact]
    public void ModePickerCyclesTheReachableModes()
    {
        SaveSystem.SetInt("offlinerecord", 3);
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Host.Frame();
        var main = Object.FindObjectOfType<MainScript>();
        Assert.Equal("训练", main.GameModeText.text);

        main.NextSelectMode();
        Assert.Equal("开始普通模式", main.GameModeText.text);
        Assert.Equal("最好成绩: 3 获胜", main.RecordText.text);
        Assert.Equal(1, System.Array.FindIndex(main.ModeElements, m => m.e[0].activeSelf));
        Assert.Single(main.ModeElements, m => m.e[0].activeSelf);
        Assert.True(main.RecordText.gameObject.activeSelf);

        main.NextSelectMode();
        Assert.Equal((4, "创造模式"), (PlayerPrefs.GetInt("Mode"), main.GameModeText.text));
        Assert.False(main.RecordText.gameObject.activeSelf);   // no record in this mode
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

using UnityEngine;
using Xunit;

public class MainFlowTests : SceneTest
{
    [Fact]
    public void J1_StartButtonShowsTheTitleThenStageOne()
    {
        MainScene.Click(S.StartButton);
        Assert.False(Game.PanelHome.activeSelf);
        Assert.True(Game.PanelWin.activeSelf);
        Assert.Equal("5", Game.TxtMangWin.text);
        Run(1);
        Assert.Equal("STAGE 1", Game.TxtNameState.text);
        Run(1);
        Assert.Equal("STAGE 1 JUNGLE", Game.TxtNameState.text);
        Run(1);
        Assert.False(Game.PanelWin.activeSelf);
        Assert.True(Game.State[0].activeSelf && Game.DataState[0].activeSelf && Game.JoyStickControl.activeSelf);
        Assert.True(S.Sound.BackgroundSound.isPlaying && S.Sound.BackgroundSound.loop);
        Assert.Equal(0.7f, S.Sound.BackgroundSound.volume);
        Assert.Equal(-16f / 9 * 5 + 2.5f, Game.Player.transform.position.x, 2);
    }
}

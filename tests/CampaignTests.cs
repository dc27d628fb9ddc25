using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CampaignTests
{
  [Fact]
  public void WonLevelShowsTheTotalsAndMovesToTheNextLevel()
  {
    BattleScene scene = BattleScene.Build(1);
    scene.Run(1);
    scene.PlaceArmy(NPCTeams.TeamA, "12|0|0;7|1|0;17|0|0");
    scene.Run(2);
    scene.Manager.StartBattle();
    Assert.True(scene.RunUntil(() => scene.ResultPanel != null));
    NPCManager m = scene.Manager;
    Assert.Same(m.BattleCompleted, scene.ResultPanel);
    Assert.Equal("3", m.CompleteGameTotalTeamA.text);
    Assert.Equal("2", m.CompleteGameKilledTeamA.text);
    Assert.Equal((3 - m.TeamACount).ToString(), m.CompleteGameDeadTeamA.text);
    Assert.Equal("2", m.CompleteGameTotalTeamB.text);
    Assert.Equal(2, scene.Game.CurrentLevel);
    Assert.Empty(EngineHost.Errors);
  }
}

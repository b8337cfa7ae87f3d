using System.Linq;
using Xunit;

public class GameTests
{
    [Fact]
    public void NewGameDrawsStageZeroWithTheCharacterOnH()
    {
        string screen = Scene.Game();

        Assert.Equal(1, Scene.Save.curStageIndex);
        Assert.Equal("NNNHONNNN", Scene.Map.curMapContextList.Single());
        Assert.Contains("label_moveCount: 7", screen);
        Assert.Contains("label_BestLevel: 1", screen);
        Assert.Contains("HP: 1 1 1", screen);
        Assert.Contains("  NNN\n  NON\n  NHN\n", screen);
    }
}

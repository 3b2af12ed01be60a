using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the helper components do, driven through the host's own commands on a fresh game and data folder.
public class ComponentJobTests
{
    static string Play(string commands)
    {
        Host.StartFresh();
        string output = Host.Run(commands);
        Assert.DoesNotMatch("(?m)^\\? ", output);   // no command failed
        return output.Substring(output.IndexOf("> show"));
    }

    [Fact]
    public void SpawnHeartsPutsAHeartUnderTheCanvasEveryTwoSeconds()
    {
        string screen = Play("add SpawnHearts\nwait 5\nshow canvas");
        Assert.Equal(2, Regex.Matches(screen, @"\n  heart\(Clone\) ").Count);
    }

    [Fact]
    public void AutodestructWhenNoChildrenDestroysItsObject()
    {
        string screen = Play("add AutodestructWhenNoChildren\nwait 0.1\nshow");
        Assert.DoesNotContain("AutodestructWhenNoChildren", screen);
    }

    [Fact]
    public void MoveToPositionArrivesAtTheTargetEvenWhenTurned()
    {
        Play("add MoveToPosition\nset target.position 3 0 0\nshow target");
        // Turned a quarter round: its own axes are not the world's.
        UnityEngine.GameObject.Find("MoveToPosition").transform.rotation = new UnityEngine.Quaternion(0, 0, 0.7071f, 0.7071f);
        string screen = Host.Run("wait 2\nshow target\nshow MoveToPosition");
        string at = Regex.Match(screen, @"target (\(.*?\))").Groups[1].Value;
        Assert.Contains("MoveToPosition " + at, screen);
    }
}

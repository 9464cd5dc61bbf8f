/*
 * Runs the inherited session-start behaviour only when GameData.ShouldShowSessionStart is true.
 */
using TabTale;
using TabTale.Zenmenia;

public class GameSessionStartCommand : ShowSessionStartCommand
{
    public override void Execute()
    {
        if (GameData.Instance.ShouldShowSessionStart)
        {
            base.Execute();
        }
    }
}

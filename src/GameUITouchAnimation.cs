using strange.extensions.command.impl;
using strange.extensions.signal.impl;

// Touch animations of UI objects. No caller hands the touched object, so the commands have
// nothing to animate.
public class GameUITouchDownAnimationSignal : Signal { }

public class GameUITouchUpAnimationSignal : Signal { }

public class GameUITouchDownAnimationCommand : Command
{
    public override void Execute()
    {
    }
}

public class GameUITouchUpAnimationCommand : Command
{
    public override void Execute()
    {
    }
}

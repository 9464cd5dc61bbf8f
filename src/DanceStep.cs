/// <summary>
/// Steps of the party scene, dispatched through PartyStepControlSignal.
/// </summary>
public enum DanceStep
{
    None,
    Start,
    DesignStage,
    DesignDance,
    PlayDance,
    Finished,
    ShowFinalScore,
    ViewVideo,
    GetPride,
    ShowStore,
    Replay,
}

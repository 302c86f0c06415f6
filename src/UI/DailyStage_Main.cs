/// <summary>
/// Daily stage panel (part "DailyStage_Main"): it masks its stage list during a new-unit reveal
/// or a story event as the story stage panel does.
/// </summary>
public class DailyStage_Main : Stage_Main
{
}

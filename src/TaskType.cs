/// <summary>
/// Task kinds, equal to TaskData.type. TaskDataManaer gives a first tip (FirstTipLanID) to these
/// three, the kinds that have a HUD button and a detail panel showing that tip: main (1), branch
/// (2) and thief (4). Type 3 tasks have no button, hence no tip and no member here. Only the
/// member names come from the callers; which name goes with which number is this file's choice.
/// </summary>
public enum TaskType
{
    /// <summary>1: main story task, told through dialog.</summary>
    Dialog = 1,
    /// <summary>2: branch task, passed on to the player by a character.</summary>
    Transmit = 2,
    /// <summary>4: the thief task (its tip carries the "{0}" for the found-cat count).</summary>
    RecordAppear = 4,
}

/// <summary>
/// Outputs of the tutorial's story dialog groups (UIStoryData.output), on which NewbieGuidePanel
/// moves to its next stage. The story data must use exactly these numbers. They follow the
/// "task * 100 + n" pattern of the other fixed outputs (1803, 1901) for task 1, and stay clear of
/// the dialog groups the code opens itself (needs 1, 3, 4, 6 and 14), so closing a group never
/// chains straight into another. The first four are in UIStoryData0 (mission 0); the last two come
/// after the tutorial's part in mission 1 (UIStoryData1), so no mission-1 step may use 105 or 106.
/// </summary>
public enum SceneStoryID
{
    /// <summary>Ends the opening group (need = MissionData[0].StoryID): the fog opens, then group 3.</summary>
    AngleActDone = 101,
    /// <summary>Ends group 3: the finger points at the kid.</summary>
    KidWakeUp = 102,
    /// <summary>Ends group 4 (after the kid is clicked): the finger points at the hat.</summary>
    KidClickHatOver = 103,
    /// <summary>Ends group 6 (task 1 step 6, the kid walked): the tutorial map closes.</summary>
    KidWalk = 104,
    /// <summary>Ends mission 1's group 1 (after the boom): the camera pans, then group 14.</summary>
    StartCameraMove = 105,
    /// <summary>Ends mission 1's group 14: the finger tip button shows.</summary>
    ContinueCardStart = 106,
}

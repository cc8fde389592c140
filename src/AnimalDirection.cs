public enum AnimalDirection
{
    /// <summary>
    /// Value 0, so an unset AnimalDirection field or default() gives this direction.
    /// </summary>
    default_direction,//默认正方向
    left_down,//朝左前方
    left_up,//朝左后方
    right_down,//朝右前方
    right_up,//朝右后方
}

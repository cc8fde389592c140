/// <summary>
/// people_people is 0, so an unset FightType is a two-person duel.
/// </summary>
public enum FightType
{
    //双人决斗
    people_people,

    //双人决斗获取金钱
    people_people_money,

    //猫咪决斗
    cat_cat,

    //猫咪决斗获取情报
    cat_mouse
}

/*
 * Picks random appearances for characters from the role-type table that MissionManager holds.
 * GetRandomSkinInfoByRoleType finds a role's row, then draws slot attachments and a skin name.
 * Slot lists, allowed indices and slot bindings are parsed from the row's text once and cached per
 * role id in mDelRoleDataDic. Later draws reuse that parsed form until ClearData empties the
 * cache.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;
using DG.Tweening;
using Spine.Unity;


public class SkinManage : MSingleton<SkinManage>
{
    Dictionary<int, RoleTypeDelData> mDelRoleDataDic = new Dictionary<int, RoleTypeDelData>();
    public override void Init()
    {
        base.Init();
    }

    /// <summary>
    /// After clearing, the next draws parse the table text again.
    /// </summary>
    public void ClearData()
    {
        mDelRoleDataDic.Clear();
    }

    public ChangeSkinInfo GetRandomSkinInfoByRoleType(int roleId)
    {
        RoleTypeData data = MissionManager.Ins.mRoleTypeData;
        if (data == null)
        {
            Debug.Log("必需先初读取关卡数据！");
            return null;
        }
        ChangeSkinInfo changeSkinInfo = new ChangeSkinInfo();

        RoleTypeData.Param param = data.param.Find((obj) =>
        {
            return obj.id == roleId;
        });

        // Slots are drawn before the skin because the slot draw adds the cache entry on which
        // GetRanomSkinByRolrType then stores its skins.
        changeSkinInfo.pairs = GetRandomPairsByRoleType(param);

        changeSkinInfo.skinName = GetRanomSkinByRolrType(param);

        return changeSkinInfo;

    }

    /// <summary>
    /// skins is a '|' separated list. A single entry is used as is; otherwise Random.Range, whose
    /// upper bound is exclusive, picks any index evenly, so 'a|b|c' gives each a one in three
    /// chance.
    /// </summary>
    public string GetRanomSkinByRolrType(RoleTypeData.Param data)
    {
        string[] skins;
        int roleId = data.id;
        //删除目标
        if (mDelRoleDataDic.ContainsKey(roleId) && mDelRoleDataDic[roleId].skins != null)
        {
            skins = mDelRoleDataDic[roleId].skins;
        }
        else
        {
            skins = data.skins.Split('|');
        }
        string skin = skins[0];
        if(skins.Length>1)//大于两个元素随机
        {
            skin = skins[UnityEngine.Random.Range(0,skins.Length)];
        }
        // When the role already has an entry, the split list is kept on it so later calls skip the
        // split.
        if (mDelRoleDataDic.ContainsKey(roleId))
        {
            mDelRoleDataDic[roleId].skins = skins;
        }
        else
        {
            RoleTypeDelData delData = new RoleTypeDelData();
            delData.skins = skins;
        }

        return skin;
    }

    /// <summary>
    /// 获得会变化的插槽以及附加  (20181224 新增绑定插槽功能  若绑定的插槽不为空 则取根的值赋值给绑定插槽的值)
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public List<SlotRegionPair> GetRandomPairsByRoleType(RoleTypeData.Param data)
    {
        // Empty slot text means no slot changes and returns null; no cache entry is made then.
        if (data.canChangeSlot == string.Empty)
        {
            return null;
        }
        List<SlotRegionPair> slotRegion;
        string[] canChangeSlots;
        List<List<string>> nums;
        int roleId = data.id;
        //删除目标
        if (mDelRoleDataDic.ContainsKey(roleId) && mDelRoleDataDic[roleId].slots != null)
        {
            canChangeSlots = mDelRoleDataDic[roleId].slots;
            nums = mDelRoleDataDic[roleId].nums;
            Dictionary<string, List<string>> bindIndxsDic = mDelRoleDataDic[roleId].bindIndxsDic;
            slotRegion = RandomAttachments(canChangeSlots, nums);
            slotRegion = DelRandomResuletBinds(ref slotRegion, bindIndxsDic);
        }
        else
        {
            // Each entry must carry a bracketed index list, as in head_hat[0_1_2]. The bracket
            // part becomes the list 0, 1, 2, and the array element is overwritten in place with
            // the bare name head_hat, which is what gets cached.
            canChangeSlots = data.canChangeSlot.Split('|');
            nums = new List<List<string>>();
            for (int i = 0; i < canChangeSlots.Length; i++)
            {
                string canchange = canChangeSlots[i];
                int bracketIndex = canchange.IndexOf('[');
                string indexStr = canchange.Substring(bracketIndex);
                canChangeSlots[i] = canchange.Remove(bracketIndex);

                indexStr = indexStr.Replace("[", string.Empty);
                indexStr = indexStr.Replace("]", string.Empty);
                string[] indexsSplit = indexStr.Split('_');
                List<string> numList = new List<string>(indexsSplit);
                nums.Add(numList);
            }

            slotRegion = RandomAttachments(canChangeSlots, nums);

            RoleTypeDelData delData = new RoleTypeDelData();
            delData.slots = canChangeSlots;
            delData.nums = nums;
            // bindingSlot holds '|' separated groups of '#' separated slots. The first slot of a
            // group is the root and the rest copy its index, so head_hair#head_hat maps head_hair
            // to a list holding head_hat.
            if (data.bindingSlot != string.Empty && data.bindingSlot != "null")
            {
                Dictionary<string, List<string>> bindIndxsDic = new Dictionary<string, List<string>>();
                string[] binds = data.bindingSlot.Split('|');
                foreach (var bind in binds)
                {
                    string[] bindsplits = bind.Split('#');
                    List<string> bindList = new List<string>(bindsplits);
                    bindList.RemoveAt(0);
                    bindIndxsDic.Add(bindsplits[0], bindList);
                }

                slotRegion = DelRandomResuletBinds(ref slotRegion, bindIndxsDic);

                delData.bindIndxsDic = bindIndxsDic;
            }

            // Stored under data.id, so the next call for this role takes the cached branch.
            mDelRoleDataDic.Add(data.id, delData);

        }

        return slotRegion;
    }

    /// <summary>
    /// 删除掉 团结合符号的会变化的的最终结果   解决多个插槽随机后结果不一致
    /// </summary>
    /// <param name="pairs"></param>
    /// <param name="bindIndxsDic"></param>
    private List<SlotRegionPair> DelRandomResuletBinds(ref List<SlotRegionPair> pairs, Dictionary<string, List<string>> bindIndxsDic)
    {
        if (bindIndxsDic == null)
        {
            return pairs;
        }
        // For each drawn pair whose slot is a binding root, every bound pair takes the root's
        // suffix from the root's last underscore: root head_hair_002 turns a bound head_hat_001
        // into head_hat_002. A bound pair whose own draw ended in 000 keeps it. The list is
        // changed in place and also returned.
        for (int i = 0; i < pairs.Count; i++)
        {
            SlotRegionPair pair = pairs[i];
            if (bindIndxsDic.ContainsKey(pair.slot))
            {
                foreach (var bindslot in bindIndxsDic[pair.slot])
                {
                    SlotRegionPair targetPair = pairs.Find((obj) =>
                    {
                        return obj.slot == bindslot;
                    });

                    if (targetPair != null && !targetPair.region.EndsWith("000"))//特别注意 比如嘉伯戴手表 就不能给他随机为自身的000 需要取绑定插槽的值
                    {
                        string endRegion = pair.region.Substring(pair.region.LastIndexOf('_'));
                        targetPair.region = targetPair.slot + endRegion;
                    }
                }
            }
        }

        return pairs;
    }

    /// <summary>
    /// 随机插槽数据 
    /// </summary>
    /// <param name="canChangeSlots"></param>
    /// <param name="nums"></param>
    /// <returns></returns>
    List<SlotRegionPair> RandomAttachments(string[] canChangeSlots, List<List<string>> nums)
    {
        // Builds one pair per slot, in slot order; each region is the slot name plus an underscore
        // and a three-digit index.
        List<SlotRegionPair> slotRegion = new List<SlotRegionPair>();
        for (int i = 0; i < canChangeSlots.Length; i++)
        {
            SlotRegionPair slotPair = new SlotRegionPair();
            slotPair.slot = canChangeSlots[i];
            List<string> numList = nums[i];
            // A list that allows 0 gives index 000 a separate even chance before the normal draw.
            // For 0_1_2, Random.Range(0, 2) returns 0 or 1, so 000 comes half the time directly
            // plus one third of the rest, two thirds in all.
            if (numList.Contains("0"))
            {
                if (Random.Range(0, 2) >= 1)
                {
                    slotPair.region = slotPair.slot + string.Format("_{0:D3}", 0);
                    slotRegion.Add(slotPair);
                    continue;
                }
            }

            int rIndex = Random.Range(0, numList.Count);
            // Indices are parsed as ints and padded to three digits, so 7 becomes head_hat_007; a
            // non-numeric entry makes int.Parse throw.
            slotPair.region = slotPair.slot + string.Format("_{0:D3}", int.Parse(numList[rIndex]));
            slotRegion.Add(slotPair);
        }

        return slotRegion;
    }
}


/// <summary>
/// 配饰
/// </summary>
public static class SlotsType
{
    public static string arm_r_item = "arm_r_item";
    public static string arm_I_item = "arm_I_item";
    public static string face_nose = "face_nose";
    public static string face_mouth = "face_mouth";
    public static string face_glass = "face_glass";
    public static string head_hat = "head_hat";
    public static string head_hair = "head_hair";
    public static string head_face = "head_face";
}


[System.Serializable]
public class SlotRegionPair
{
    /// <summary>
    /// The Spine attributes mark slot as a slot name and region as an atlas region name for the
    /// inspector. region has the form slot_NNN built in RandomAttachments.
    /// </summary>
    [SpineSlot]
    public string slot;
    [SpineAtlasRegion]
    public string region;
}

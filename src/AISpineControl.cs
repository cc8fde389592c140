using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Spine side of a story character, on the character's root object: its id (the key of
/// ScenesManager.aiDic), its outfit and its animations. The outfit (skin name and slot regions) is
/// chosen once per character from CharactData and RoleTypeData through SkinManage and then kept in
/// nowSkinName and attachments, which RecordPanel copies to show the same character again.
/// </summary>
public class AISpineControl : MonoBehaviour
{
    public int id;
    public SkeletonGraphic mSpineSkeleton;
    public List<SlotRegionPair> attachments = new List<SlotRegionPair>();
    public AtlasAssetBase atlasAsset;
    /// <summary>True once the outfit is chosen; a copy made with it set keeps the copied outfit.</summary>
    public bool randomed;
    public string nowSkinName;

    /// <summary>The looping animation a one-shot animation goes back to when it ends.</summary>
    private string baseAnim = "idle";

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Finds the skeleton when it is not set, chooses the outfit unless randomed, then applies the
    /// skin and every slot region. Safe to call again: it only re-applies the same outfit.
    /// </summary>
    public void Init()
    {
        FindSkeleton();
        if (!randomed)
        {
            randomed = true;
            ChooseOutfit();
        }
        mSpineSkeleton.Skeleton.SetSkin(nowSkinName);
        foreach (SlotRegionPair pair in attachments)
            SetRegion(pair);
    }

    /// <summary>
    /// A character with changeSkin takes a random skin and slot regions of its role type; any other
    /// takes one of its basicSkins ("a|b").
    /// </summary>
    private void ChooseOutfit()
    {
        CharactData.Param param = MSingleton<MissionManager>.Ins.mCharactData.param.Find(p => p.id == id);
        if (param.changeSkin)
        {
            ChangeSkinInfo info = MSingleton<SkinManage>.Ins.GetRandomSkinInfoByRoleType(param.roleTypeID);
            nowSkinName = info.skinName;
            attachments = info.pairs;
        }
        else
        {
            string[] skins = param.basicSkins.Split('|');
            nowSkinName = skins[Random.Range(0, skins.Length)];
        }
    }

    /// <summary>Shows region pair.region in slot pair.slot and keeps it in attachments.</summary>
    public void ChangeSkin(SlotRegionPair pair)
    {
        attachments.Add(pair);
        SetRegion(pair);
    }

    private void SetRegion(SlotRegionPair pair)
    {
        mSpineSkeleton.Skeleton.SetAttachment(pair.slot, pair.region);
    }

    /// <summary>
    /// Plays a Spine animation, given by its name ("idle", "walk", "surpris") or by a story
    /// animation type ("animidle", "animsmail", "animsurprised", "animsurprised2", "animcry").
    /// Idle-like animations loop; any other plays once and then goes back to the last looping one.
    /// </summary>
    public void SetAnim(string anim)
    {
        FindSkeleton();
        string animName = SpineName(anim);
        Spine.AnimationState state = mSpineSkeleton.AnimationState;
        if (IsLoop(animName))
        {
            baseAnim = animName;
            TrackEntry current = state.GetCurrent(0);
            // A running loop is not restarted.
            if (current != null && current.Loop && current.Animation.Name == animName)
                return;
            state.SetAnimation(0, animName, true);
            return;
        }
        TrackEntry entry = state.SetAnimation(0, animName, false);
        entry.Complete += (TrackEntry done) =>
        {
            if (state.GetCurrent(0) == done)
                state.SetAnimation(0, baseAnim, true);
        };
    }

    private static string SpineName(string anim)
    {
        switch (anim)
        {
            case StoryManager.type_anim_idle: return "idle";
            case StoryManager.type_anim_smail: return "smile";
            case StoryManager.type_anim_surprised: return "surpris";
            case StoryManager.type_anim_surprised2: return "surpris1";
            case StoryManager.type_anim_cry: return "cry_loop";
            default: return anim;
        }
    }

    private static bool IsLoop(string animName)
    {
        return animName == "idle" || animName == "walk" || animName == "smile" || animName.EndsWith("loop");
    }

    private void FindSkeleton()
    {
        if (mSpineSkeleton == null)
            mSpineSkeleton = GetComponentInChildren<SkeletonGraphic>();
    }
}

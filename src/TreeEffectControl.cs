/*
 * Adds effect-specific timing and voices, plus a leaf burst, to the tree-with-animals click
 * behaviour. Awake takes the base's collected animators, chooses a default animation length per
 * effect and reuses it as the interval when none was set. On the first click the leaf prefab is
 * loaded and instantiated under LeafRoot. Each later click replays its particles only after all of
 * them have stopped. The effect voice plays only when no animation is running.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TreeEffectControl : TreeWithAnimalsControl
{


    public enum EffectType
    {
        None = 0,
        Bird = 1,
        Spider = 2,
        Monkey = 3,
    }
    public enum TreeType
    {
        Normal = 0,
        Flower = 1,
        Fruit = 2,
    }

    public EffectType mEffectType;
    public TreeType mTreeType;

    Transform leafRoot;
    Transform leaf;
    ParticleSystem[] leafchilds;

    public bool showLeaf = true;


    public override void Awake()
    {
        base.Awake();
        // Only a value still at -1 is replaced, and only when child animators exist; Spider sets a
        // time but has no voice in OnClick.
        if (defaultAnimTime == -1 && anims.Count>0)
        {
            if (mEffectType == EffectType.Bird)
            {
                defaultAnimTime = 1.84f;
            }
            else if (mEffectType == EffectType.Spider)
            {
                defaultAnimTime = 2.84f;
            }
            else if (mEffectType == EffectType.Monkey)
            {
                defaultAnimTime = 6;
            }
        }
        if (timeInterval < 0)
        {
            timeInterval = defaultAnimTime;
        }
        leafRoot = transform.Find("LeafRoot");
    }

    public override void OnClick(GameObject obj)
    {
        if (showLeaf)
        {
            // Leaves are created lazily on the first click with showLeaf set. This requires a
            // "LeafRoot" child or a loaded prefab.
            if (leaf == null)
            {
                CreatLeaf();
            }
            bool leafstop = true;
            for (int i = 0; i < leafchilds.Length; i++)
            {
                if (!leafchilds[i].isStopped)
                {
                    leafstop = false;
                }
            }
            // A single running particle system blocks the replay and the tree sound.
            if (leafstop)
            {
                for (int i = 0; i < leafchilds.Length; i++)
                {
                    leafchilds[i].Play();
                }
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.treeVoice);
            }
        }
        if (!isInAnim)
        {
            if(mEffectType == EffectType.Bird)
            {
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.birdVoice);
            }
            else if(mEffectType == EffectType.Monkey)
            {
                MSingleton<AudioManager>.Ins.PlaySound(AudioName.littleMonkeyVoice);
            }
        }
        base.OnClick(obj);
    }

    void CreatLeaf()
    {
        string leafname = "ParticleLeaf";
        // Flower trees load "ParticleFlowerLeaf"; Normal and Fruit trees use "ParticleLeaf".
        if (mTreeType == TreeType.Flower)
        {
            leafname = "ParticleFlowerLeaf";
        }
       GameObject leafprefab = MSingleton<ResourceManager>.Ins.Load<GameObject>(ResType.Prefab, leafname);
        leaf = GameObject.Instantiate(leafprefab, leafRoot).transform;
        leafchilds = leaf.GetComponentsInChildren<ParticleSystem>();
    }

    protected override void OnAnimFinish()
    {
        isInAnim = false;
    }

}

// Stand-in for Spine.Unity's inspector attributes (the real package is not available here).
using System;

namespace Spine.Unity
{
    public abstract class SpineAttributeBase : Attribute
    {
        public string dataField = "", startsWith = "";
        public bool includeNone = true, fallbackToTextField;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSlot : SpineAttributeBase
    {
        public bool containsBoundingBoxes;
        public SpineSlot(string startsWith = "", string dataField = "", bool containsBoundingBoxes = false, bool includeNone = true, bool fallbackToTextField = false)
        { this.startsWith = startsWith; this.dataField = dataField; this.containsBoundingBoxes = containsBoundingBoxes; this.includeNone = includeNone; this.fallbackToTextField = fallbackToTextField; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAtlasRegion : Attribute
    {
        public string atlasAssetField;
        public SpineAtlasRegion(string atlasAssetField = "") { this.atlasAssetField = atlasAssetField; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : SpineAttributeBase
    {
        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false)
        { this.startsWith = startsWith; this.dataField = dataField; this.includeNone = includeNone; this.fallbackToTextField = fallbackToTextField; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSkin : SpineAttributeBase
    {
        public SpineSkin(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false)
        { this.startsWith = startsWith; this.dataField = dataField; this.includeNone = includeNone; this.fallbackToTextField = fallbackToTextField; }
    }
}

// Stand-in for Spine.Unity's inspector attributes (the real package is not available here).
using System;

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSlot : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAtlasRegion : Attribute { }
}

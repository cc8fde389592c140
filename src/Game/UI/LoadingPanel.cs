/*
 * Loading screen whose only setup is finding its waiting image; Open, Release and click handling
 * pass straight to BaseUIPanel without adding behaviour.
 */
namespace Game.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 加载界面
    /// </summary>
    public class LoadingPanel : BaseUIPanel
    {
        private Image m_imgWaiting;

        public override void OnCreat()
        {
            base.OnCreat();
            this.m_imgWaiting = this.GetComponent<Image>("ImageWaiting");
        }

        public override void Open()
        {
            base.Open();
        }

        protected override void Release()
        {
            base.Release();
        }

        public override void OnEventListener(GameObject obj)
        {
            base.OnEventListener(obj);
        }

    }
}

/*
 * Panel that looks up its BtnMask object on creation; Open, Release and OnEventListener defer to
 * BaseUIPanel, and a click on the mask leads to no further action here.
 */
namespace Game.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    public class LockPanel : BaseUIPanel
    {
        private GameObject m_btnMask;

        public override void OnCreat()
        {
            base.OnCreat();
            this.m_btnMask = this.GetGameObject("BtnMask");
        }

        public override void Open(object[] objs)
        {
            base.Open(objs);
        }


        protected override void Release()
        {
            base.Release();
        }

        public override void OnEventListener(GameObject obj)
        {
            base.OnEventListener(obj);
            if (obj == m_btnMask)
            {
            }
        }

    }
}

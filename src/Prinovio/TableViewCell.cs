/*
 * Base class for reusable list cells that remember the JSON data last bound to them and set
 * needReinit so subclasses can skip rebuilding when the same data is bound again.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace Prinovio
{
    public class TableViewCell : MonoBehaviour
    {
        protected bool needReinit;
        private JsonData m_LeftRaw;
        private JsonData m_RightRaw;

        public virtual string reuseIdentifier
        {
            // Defaults to the runtime class name, so each subclass gets its own identifier unless
            // it overrides this.
            get { return this.GetType().Name; }
        }

        public virtual void InitCell(JsonData data)
        {
            if (m_LeftRaw == data)
            {
                needReinit = false;
                return;
            }
            m_LeftRaw = data;
            needReinit = true;
        }

        public virtual void InitDoubleCell(JsonData leftData, JsonData rightData)
        {
            if (m_LeftRaw == leftData && m_RightRaw == rightData )
            {
                needReinit = false;
                return;
            }
            m_LeftRaw = leftData;
            m_RightRaw = rightData;
            needReinit = true;
        }

        public virtual void NotifyBecameVisible()
        {
        }
    }

}
